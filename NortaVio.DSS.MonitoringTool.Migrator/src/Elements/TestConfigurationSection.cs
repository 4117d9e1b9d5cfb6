using NortaVio.DSS.MonitoringTool.Configuration.Converters;
using NortaVio.DSS.MonitoringTool.Migrator.ConfigurationOld;
using System.ComponentModel;
using System.Configuration;

namespace NortaVio.DSS.MonitoringTool.Elements
{
    /// <summary>
    /// Настройки тестирования ДСС.
    /// </summary>
    public class TestConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// Gets a value indicating whether используется ли фильтрация подозрительных пакетов.
        /// </summary>
        [ConfigurationProperty("UseTestingFilter", IsRequired = true)]
        public bool UseTestingFilter
        {
            // IsRequired makes loading the section fail when the attribute is absent, so this cast
            // never meets a missing value.
            get { return (bool)this["UseTestingFilter"]; }
        }

        /// <summary>
        /// Gets configure the send email parameters.
        /// </summary>
        [ConfigurationProperty("SendMailConfiguration", IsRequired = true)]
        public SendMailConfigurationElement SendMailConfiguration
        {
            get { return (SendMailConfigurationElement)this["SendMailConfiguration"]; }
        }

        /// <summary>
        /// Gets configure the tester parameters.
        /// </summary>
        [ConfigurationProperty("TesterConfiguration", IsRequired = true)]
        public TesterConfigurationElement TesterConfiguration
        {
            get { return (TesterConfigurationElement)this["TesterConfiguration"]; }
        }

        /// <summary>
        /// Gets configure the users parameters.
        /// </summary>
        [ConfigurationProperty("Instances", IsRequired = true, IsDefaultCollection=true)]
        [ConfigurationCollection(typeof(DssInstanceConfigurationElementColection))]
        [TypeConverter(typeof(RecordConverter))]
        public DssInstanceConfigurationElementColection Instances
        {
            // IsDefaultCollection lets instance elements sit directly inside the section element,
            // without an enclosing Instances element.
            get { return (DssInstanceConfigurationElementColection)this["Instances"]; }
        }
    }
}
