/*
 * Loads the older-format monitoring configuration from one file and exposes its values through
 * properties that read and write straight through to ConfigurationData. The base manager gets its
 * storage from GetConfigurationProvider, which is a file provider for the name given to the
 * constructor. It gets its upgrade step from BuildUpdateDelegate, which returns UpdateData for any
 * pair of versions. UpdateData then either builds defaults for a new configuration or deserializes
 * the stored one.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.MonitoringTool.Configuration;

namespace NortaVio.DSS.MonitoringTool.Migrator.ConfigurationOld
{
    public class MonitoringToolConfigurationManager : InstanceConfigurationManager<MonitoringToolConfiguration>
    {
        #region [field definitions]

        private readonly string fileName;

        #endregion

        #region [public utils]

        /// <summary>
        /// The migrator accepts only configurations whose loaded version equals this value of 1.
        /// </summary>
        private const int ConfigurationVersion = 1;

        #endregion

        /// <summary>
        /// validateValuesOnly is passed unchanged to the base manager, and the file name is kept
        /// for GetConfigurationProvider.
        /// </summary>
        public MonitoringToolConfigurationManager(string fileName, bool validateValuesOnly = false):base(validateValuesOnly)
        {
            this.fileName = fileName;
        }
        
        protected override int CurrentVersion
        {
            get { return ConfigurationVersion; }
        }

        #region [public apis]

        /// <summary>
        /// These wrappers dereference ConfigurationData, so they are meaningful only after loading
        /// has filled it. The migrator reads them only once LoadConfiguration has returned true.
        /// </summary>
        public int TestingDeltaMinutes
        {
            get
            {
                return ConfigurationData.TestingDeltaMinutes;
            }
            set
            {
                ConfigurationData.TestingDeltaMinutes = value;
            }
        }

        public bool EnableMail
        {
            get
            {
                return ConfigurationData.EnableMail;
            }
            set
            {
                ConfigurationData.EnableMail = value;
            }
        }

        public SmtpConfiguration MailConfiguration
        {
            get
            {
                return ConfigurationData.MailConfiguration;
            }
            set
            {
                ConfigurationData.MailConfiguration = value;
            }
        }

        public bool EnableWebService
        {
            get
            {
                return ConfigurationData.EnableWebService;
            }
            set
            {
                ConfigurationData.EnableWebService = value;
            }
        }

        public string WebServiceAddress
        {
            get
            {
                return ConfigurationData.WebServiceAddress;
            }
            set
            {
                ConfigurationData.WebServiceAddress = value;
            }
        }

        public List<DssInstanceConfiguration> DssConfigurations
        {
            get
            {
                return ConfigurationData.DssConfigurations;
            }
            set
            {
                ConfigurationData.DssConfigurations = value;
            }
        }

        public List<TestInstanceConfiguration> TestsConfigurations
        {
            get
            {
                return ConfigurationData.TestsConfigurations;
            }
            set
            {
                ConfigurationData.TestsConfigurations = value;
            }
        }

        #endregion

        #region [base class overrides]

        protected override IConfigurationProvider GetConfigurationProvider()
        {
            return new FileConfigurationProvider(fileName);
        }

        /// <summary>
        /// Both version arguments are ignored, so the same single step serves every upgrade path.
        /// </summary>
        protected override InstanceConfigurationManager<MonitoringToolConfiguration>.UpdateDataDelegate BuildUpdateDelegate(int startVersion, int currVersion)
        {
            return UpdateData;
        }

        /// <summary>
        /// For a configuration marked new, the data becomes a fresh object with defaults (interval
        /// 1, empty lists, default SMTP section) and nothing is deserialized. Otherwise the stored
        /// content replaces ConfigurationData.
        /// </summary>
        protected void UpdateData()
        {
            if (Configuration.IsNew)
            {
                ConfigurationData = new MonitoringToolConfiguration();
                ConfigurationData.SetDefaultValues();
                return;
            }
            ConfigurationData = DeserializeData(); 
        }

        #endregion
    }
}
