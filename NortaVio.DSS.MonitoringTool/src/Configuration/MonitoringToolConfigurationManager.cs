/*
 * Loads and saves a MonitoringToolConfiguration through the InstanceConfigurationManager base
 * class, backed by the file named in the constructor. Its properties read and write straight
 * through to ConfigurationData, so they are meaningful only once that data has been loaded.
 * BuildUpdateDelegate takes the stored and current versions and picks the routine that produces
 * ConfigurationData.
 */
using System;
using NortaVio.DSS.Common.Utils.Configuration;

using System.Linq;
using System.Collections.Generic;

namespace NortaVio.DSS.MonitoringTool.Configuration
{
    /// <summary>
    /// Менеджер настроек MonitoringToolConfiguration.
    /// </summary>
    public class MonitoringToolConfigurationManager : InstanceConfigurationManager<MonitoringToolConfiguration>
    {  
        /// <summary>
        /// If this number is raised, BuildUpdateDelegate must handle the old value, because any
        /// start version other than 1 and 2 is deserialized as is.
        /// </summary>
        private const int ConfigurationVersion = 3;
        private readonly string fileName;

        #region Свойства

        /// <summary>
        /// Текущая версия конфигурации.
        /// </summary>
        protected override int CurrentVersion
        {
            get { return ConfigurationVersion; }
        }

        #endregion

        #region Общие свойства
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
            get { return ConfigurationData.EnableMail; }
            set { ConfigurationData.EnableMail = value; }
        }

        public SmtpMonitoringConfiguration MailConfiguration
        {
            get { return ConfigurationData.MailConfiguration; }
            set { ConfigurationData.MailConfiguration = value; }
        }

        public SmsMonitoringConfiguration SmsConfiguration
        {
            get { return ConfigurationData.SmsConfiguration; }
            set { ConfigurationData.SmsConfiguration = value; }
        }

        public bool EnableWebService
        {
            get { return ConfigurationData.EnableWebService; }
            set { ConfigurationData.EnableWebService = value; }
        }

        public string WebServiceAddress
        {
            get { return ConfigurationData.WebServiceAddress; }
            set { ConfigurationData.WebServiceAddress = value; }
        }

        /// <summary>
        /// The lists are returned by reference, so changes made through them change the loaded
        /// configuration directly.
        /// </summary>
        public List<TestContainerConfiguration> TestContainerConfigurations
        {
            get { return ConfigurationData.TestContainerConfigurations; }
            set { ConfigurationData.TestContainerConfigurations = value; }
        }

        public List<TestConfiguration> TestsConfigurations
        {
            get { return ConfigurationData.TestsConfigurations; }
            set { ConfigurationData.TestsConfigurations = value; }
        }

        #endregion

        #region Конструктор

        /// <summary>
        /// Создает экземпляр MonitoringToolConfigurationManager.
        /// </summary>
        public MonitoringToolConfigurationManager(string fileName, bool validateValuesOnly = false) : base(validateValuesOnly)
        {
            this.fileName = fileName;
        }

        #endregion

        #region Реализация методов родительского класса

        protected override IConfigurationProvider GetConfigurationProvider()
        {
            return new FileConfigurationProvider(fileName);
        }

        /// <summary>
        /// Version 1 cannot be upgraded here and throws. Version 2 goes through the
        /// signature-parameter rewrite. Every other start version is simply deserialized.
        /// </summary>
        protected override UpdateDataDelegate BuildUpdateDelegate(int startVersion, int currVersion)
        {
            //Заглушка. Миграция с первой версии не предусмотрена
            if (startVersion == 1)
            {
                throw new Exception(string.Format(
                    "Невозможно осущиствить обновление конфигурации с версиии [{0}] на версию[{1}], используйте мигратор",
                    startVersion, currVersion));
            }
            else if (startVersion == 2)
            {
                return UpdatePdfXltSignatureParam;
            }

            return UpdateData;
        }

        #endregion

        #region Работа с обновлениями

        protected void UpdateData()
        {
            // A new configuration, with nothing stored yet, gets default values instead of being
            // read.
            if (this.Configuration.IsNew)
            {
                this.ConfigurationData = new MonitoringToolConfiguration();
                this.ConfigurationData.SetDefaultValues();
            }
            else
            {
                this.ConfigurationData = DeserializeData();
            }
        }

        /// <summary>
        /// For ComplexSignatureTest entries, a signature parameter exactly equal to "CAdES" becomes
        /// "CAdES XLT1". Any other value, "CAdES XLT1" included, is left alone, so running this
        /// twice changes nothing more.
        /// </summary>
        protected void UpdatePdfXltSignatureParam()
        {
            if (this.Configuration.IsNew)
            {
                this.ConfigurationData = new MonitoringToolConfiguration();
                this.ConfigurationData.SetDefaultValues();
            }
            else
            {
                this.ConfigurationData = DeserializeData();

                // ToList takes a snapshot of the matching entries; only their parameter
                // dictionaries change, not the test list.
                var complexTests = ConfigurationData.TestsConfigurations.Where(tc => tc.TestType == "NortaVio.DSS.MonitoringTool.Tester.Test.ComplexSignatureTest").ToList();
                foreach (var complexTest in complexTests)
                {
                    if (complexTest.TestParams.ContainsKey("SignatureParams")
                        && !string.IsNullOrEmpty(complexTest.TestParams["SignatureParams"])
                        && complexTest.TestParams["SignatureParams"] == "CAdES")
                    {
                        complexTest.TestParams["SignatureParams"] = "CAdES XLT1";
                    }
                }
            }
        }
        #endregion
    }
}
