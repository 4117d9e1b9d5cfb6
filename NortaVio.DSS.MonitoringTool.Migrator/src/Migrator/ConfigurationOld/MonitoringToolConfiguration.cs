/*
 * Serializable data contract for the older monitoring configuration: a testing interval in
 * minutes, switches for mail and the web service, a web service address, SMTP settings, and lists
 * of DSS instance and test settings. The constructor only creates empty lists, while
 * SetDefaultValues also sets the interval to 1 and replaces the SMTP section with one carrying its
 * own defaults. MailConfiguration creates its backing field on first read, so the getter never
 * returns null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaVio.DSS.Common.Utils.Configuration;
using System.ServiceModel.Description;
using NortaVio.DSS.MonitoringTool.Configuration;

namespace NortaVio.DSS.MonitoringTool.Migrator.ConfigurationOld
{
    [DataContract(Namespace = "http://dss.nortavio.ru/services/configuration/2015/01/")]
    public class MonitoringToolConfiguration : IConfigurationObject
    {
        private static readonly int defaultTestingDeltaMinutes = 1;
        /// <summary>
        /// The data member is the private field rather than the property, so serialization reads
        /// and writes the field directly and skips the lazy creation in the getter. Because the
        /// member is required, a stored document without this element fails to load.
        /// </summary>
        [DataMember(IsRequired = true)]
        private SmtpConfiguration mailConfiguration;

        [DataMember(IsRequired = true)]
        public int TestingDeltaMinutes { get; set; }

        [DataMember(IsRequired = true)]
        public bool EnableMail { get; set; }

        public SmtpConfiguration MailConfiguration
        {
            get
            {
                if (mailConfiguration == null)
                {
                    mailConfiguration = new SmtpConfiguration();
                }
                return mailConfiguration;
            }
            set
            {
                mailConfiguration = value;
            }
        }

        [DataMember(IsRequired = true)]
        public bool EnableWebService { get; set; }

        [DataMember(IsRequired = true)]
        public string WebServiceAddress { get; set; }

        [DataMember(IsRequired = true)]
        public List<DssInstanceConfiguration> DssConfigurations { get; set; }

        [DataMember(IsRequired = true)]
        public List<TestInstanceConfiguration> TestsConfigurations { get; set; }

        public MonitoringToolConfiguration()
        {
            DssConfigurations = new List<DssInstanceConfiguration>();
            TestsConfigurations = new List<TestInstanceConfiguration>();
        }

        public void Validate(bool validateExisting)
        {
            return;
        }

        public void SetDefaultValues()
        {
            TestingDeltaMinutes = defaultTestingDeltaMinutes;
            DssConfigurations = new List<DssInstanceConfiguration>();
            TestsConfigurations = new List<TestInstanceConfiguration>();
            MailConfiguration = new SmtpConfiguration();
            MailConfiguration.SetDefaultValues();
        } 
    }
}
