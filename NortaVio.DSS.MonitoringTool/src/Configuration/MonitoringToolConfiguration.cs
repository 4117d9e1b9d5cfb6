using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaVio.DSS.Common.Utils.Configuration;

using NortaVio.DSS.MonitoringTool.Tester;

namespace NortaVio.DSS.MonitoringTool.Configuration
{
    /// <summary>
    /// Конфигурация мониторинга и почтовой рассылки.
    /// </summary>
    [DataContract(Namespace = "http://dss.vendor.example/services/configuration/2015/01/")]
    public class MonitoringToolConfiguration: IConfigurationObject
    {
        /// <summary>
        /// Used by SetDefaultValues only; the constructor leaves TestingDeltaMinutes at 0.
        /// </summary>
        private static readonly int defaultTestingDeltaMinutes = 1;

        #region Mail 
        /// <summary>
        /// Настройки почтового сервера.
        /// </summary>
        [DataMember(IsRequired = true)]
        private SmtpMonitoringConfiguration mailConfiguration;
        #endregion

        #region sms
        /// <summary>
        ///  Настройки отправки SMS.
        /// </summary>
        [DataMember(IsRequired = false)]
        private SmsMonitoringConfiguration smsConfiguration;
        #endregion

        #region Общие настройки

        /// <summary>
        /// Период требующий запуска тестов (минут).
        /// </summary>
        [DataMember(IsRequired = true)]
        public int TestingDeltaMinutes { get; set; }

        /// <summary>
        /// Включить отправку почтового оповещения.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool EnableMail { get; set; }

        /// <summary>
        /// Конфигурация почты.
        /// </summary>
        public SmtpMonitoringConfiguration MailConfiguration
        {
            get
            {
                // The field stays null when the stored data has no mail section, since the
                // constructor does not set it; the getter then builds defaults on first read, so
                // callers never see null.
                if (mailConfiguration == null)
                {
                    // Created and given defaults in one step, so later reads return this same
                    // instance and edits made through it are kept.
                    mailConfiguration = new SmtpMonitoringConfiguration();
                    mailConfiguration.SetDefaultValues();
                }

                return mailConfiguration;
            }
            set
            {
                mailConfiguration = value;
            }
        }

        /// <summary>
        /// Same lazy default as MailConfiguration; the sms section is optional in the data, so it
        /// may be missing after deserialization.
        /// </summary>
        public SmsMonitoringConfiguration SmsConfiguration
        {
            get
            {
                if (smsConfiguration == null)
                {
                    smsConfiguration = new SmsMonitoringConfiguration();
                    smsConfiguration.SetDefaultValues();
                }

                return smsConfiguration;
            }
            set
            {
                smsConfiguration = value;
            }
        }
        #endregion

        #region Настройки веб сервиса

        /// <summary>
        /// Включить плагин веб сервиса для проверки состояния серввиса.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool EnableWebService { get; set; }

        /// <summary>
        /// Аддрес ВЕБ сервиса монитринга.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string WebServiceAddress { get; set; }

        #endregion

        /// <summary>
        /// Конфигурации контейнеров для работы тестов мониторинга.
        /// </summary>
        [DataMember(IsRequired = true)]
        public List<TestContainerConfiguration> TestContainerConfigurations { get; set; }

        /// <summary>
        /// Конфигурации тестов.
        /// </summary>
        [DataMember(IsRequired = true)]
        public List<TestConfiguration> TestsConfigurations { get; set; }

        /// <summary>
        /// Конструктор конфигурации мониторинга и почты.
        /// </summary>
        public MonitoringToolConfiguration()
        {
            // The data contract serializer does not run this constructor, so these lists are
            // non-null only for objects built in code.
            TestContainerConfigurations = new List<TestContainerConfiguration>();
            TestsConfigurations = new List<TestConfiguration>();
        }

        /// <summary>
        /// Проверяет входные параметры на корректность и указание всех необходимых параметров.
        /// </summary>
        public void Validate(bool validateExisting)
        {
            // блок специально пустой. Валидация отключена
        }

        /// <summary>
        /// Resets everything except EnableMail, EnableWebService and WebServiceAddress, which keep
        /// their type defaults (false, false, null).
        /// </summary>
        public void SetDefaultValues()
        {
            TestingDeltaMinutes = defaultTestingDeltaMinutes;

            TestContainerConfigurations = new List<TestContainerConfiguration>();
            TestsConfigurations = new List<TestConfiguration>();

            // Goes through the property setter; the following SetDefaultValues call then acts on
            // that same new instance.
            MailConfiguration = new SmtpMonitoringConfiguration();
            MailConfiguration.SetDefaultValues();

            // Writes the field directly; reading through the property would give the same result,
            // because the field is set before the getter could build one.
            smsConfiguration = new SmsMonitoringConfiguration();
            smsConfiguration.SetDefaultValues();
        }
    }
}
