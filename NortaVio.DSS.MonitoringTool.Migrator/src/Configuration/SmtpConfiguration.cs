using NortaVio.DSS.MonitoringTool;
using NortaVio.DSS.MonitoringTool.Tester;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.MonitoringTool.Configuration
{
    /// <summary>
    /// Конфигурация уведомлений по почте.
    /// </summary>
    [DataContract(Namespace = "http://dss.vendor.example/services/configuration/2015/01/")]
    public class SmtpConfiguration
    {
        /// <summary>
        /// Serialized in place of SmtpPassword, so saved data carries the value returned by
        /// ProtectString. The contract Namespace and these private field names must stay unchanged
        /// for saved files to load.
        /// </summary>
        [DataMember(IsRequired = false)]
        private string smtpPassword;

        /// <summary>
        /// Holds the text from TimeScale.ToString, and the WarningScale getter parses it back with
        /// GetTypeByName. The two must agree on names for a value to survive saving and loading.
        /// </summary>
        [DataMember(IsRequired = false)]
        private string warningScale;

        /// <summary>
        /// Список адресов почтовых получателей по умолчанию.
        /// </summary>
        public static readonly List<string> DefaultSendTo = new List<string>() { "monitor@mail.example" };

        /// <summary>
        /// Число попыток отсылки сообщения по умолчанию.
        /// </summary>
        public static readonly int DefaultTryCount = 1;

        /// <summary>
        /// Gets or sets список адресов почтовых получателей.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<string> SendTo { get; set; }

        /// <summary>
        /// Gets or sets число попыток отсылки сообщения.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int TryCount { get; set; }

        /// <summary>
        /// Отправка писем с сообщением, полученным из журнала HealthMonitorLog.
        /// </summary>
        public static readonly bool DefaultHealthMonitorLog = false;

        /// <summary>
        /// Gets or sets a value indicating whether отправка писем с сообщением, полученным из журнала HealthMonitorLog.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool HealthMonitorLog { get; set; }

        /// <summary>
        /// Отправка писем с сообщением, полученным из журнала SsLog.
        /// </summary>
        public static readonly bool DefaultMailSsLog = false;

        /// <summary>
        /// Gets or sets a value indicating whether отправка писем с сообщением, полученным из журнала SsLog.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool MailSsLog { get; set; }

        /// <summary>
        /// Отправка писем с сообщением, полученным из журнала MailStsLog.
        /// </summary>
        public static readonly bool DefaultMailStsLog = false;

        /// <summary>
        /// Gets or sets a value indicating whether отправка писем с сообщением, полученным из журнала MailStsLog.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool MailStsLog { get; set; }

        /// <summary>
        /// Отправка писем с сообщением, полученным из журнала Frontend.
        /// </summary>
        public static readonly bool DefaultMailFrontendLog = false;

        /// <summary>
        /// Gets or sets a value indicating whether отправка писем с сообщением, полученным из журнала Frontend.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool MailFrontendLog { get; set; }

        /// <summary>
        /// Отправка писем с сообщением, полученным из журнала Application.
        /// </summary>
        public static readonly bool DefaultMailApplicationLog = false;

        /// <summary>
        /// Gets or sets a value indicating whether отправка писем с сообщением, полученным из журнала Application.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool MailApplicationLog { get; set; }

        /// <summary>
        /// Отправка писем с сообщением, полученным из журнала System.
        /// </summary>
        public static readonly bool DefaultMailSystemLog = false;

        /// <summary>
        /// Gets or sets a value indicating whether отправка писем с сообщением, полученным из журнала System.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool MailSystemLog { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether отправка писем с сообщением, полученным из журнала Asm.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool MailAsmLog { get; set; }

        /// <summary>
        /// Значение HealthMonitorLog.
        /// </summary>
        public static readonly List<int> DefaultMailHealthMonitorExceptions = new List<int>();

        /// <summary>
        /// Gets or sets HealthMonitorLog - список ошибок если они есть.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<int> MailHealthMonitorExceptions { get; set; }

        /// <summary>
        /// Значение MailSsExceptions.
        /// </summary>
        public static readonly List<int> DefaultMailSsExceptions = new List<int>();

        /// <summary>
        /// Gets or sets MailSsExceptions - список с кодами ошибок.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<int> MailSsExceptions { get; set; }

        /// <summary>
        /// Значение MailStsExceptions.
        /// </summary>
        public static readonly List<int> DefaultMailStsExceptions = new List<int>();

        /// <summary>
        /// Gets or sets MailStsExceptions - список с кодами ошибок.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<int> MailStsExceptions { get; set; }

        /// <summary>
        /// Значение MailFrontendExceptions.
        /// </summary>
        public static readonly List<int> DefaultMailFrontendExceptions = new List<int>();

        /// <summary>
        /// Gets or sets MailFrontendExceptions - список с кодами ошибок.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<int> MailFrontendExceptions { get; set; }

        /// <summary>
        /// Значение MailApplicationExceptions.
        /// </summary>
        public static readonly List<int> DefaultMailApplicationExceptions = new List<int>();

        /// <summary>
        /// Gets or sets MailApplicationExceptions - список с кодами ошибок.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<int> MailApplicationExceptions { get; set; }

        /// <summary>
        /// Значение MailSystemExceptions.
        /// </summary>
        public static readonly List<int> DefaultMailSystemExceptions = new List<int>();

        /// <summary>
        /// Gets or sets MailSystemExceptions - список с кодами ошибок.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<int> MailSystemExceptions { get; set; }

        /// <summary>
        /// Значение MailAsmExceptions.
        /// </summary>
        public static readonly List<int> DefaultMailAsmExceptions = new List<int>();

        /// <summary>
        /// Gets or sets MailAsmExceptions - список с кодами ошибок.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<int> MailAsmExceptions { get; set; }

        /// <summary>
        /// Значение определяющее по истечении какого срока посылать предупреждение о истечении срока действия тестовых файлов.
        /// </summary>
        public static readonly int DefaultWarningDelta = 1;

        /// <summary>
        /// Gets or sets значение определяющее по истечении какого срока посылать предупреждение о истечении срока действия тестовых файлов.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int WarningDelta { get; set; }

        /// <summary>
        /// Значение определяющее периодик упоминания целевого события.
        /// </summary>
        public static readonly TimeScale DefaultWarningScale = TimeScale.Days;

        /// <summary>
        /// Gets or sets значение определяющее периодик упоминания целевого события.
        /// </summary>
        public TimeScale WarningScale
        {
            get { return TimeScale.GetTypeByName(this.warningScale); }
            // Uses ToString, while TestInstanceConfiguration.TestType stores GetDisplayName. Keep
            // each setter paired with the parser its getter uses.
            set { this.warningScale = value.ToString(); }
        }

        /// <summary>
        /// Gets or sets шаблон subject тестового сообщения.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string SmtpSubjectHeader { get; set; }

        /// <summary>
        /// Значение SmtpDefaultCredentials.
        /// </summary>
        public static readonly bool DefaultSmtpDefaultCredentials = false;

        /// <summary>
        /// Gets or sets значение определяющее использование стандартных учетных записей.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool SmtpDefaultCredentials { get; set; }

        /// <summary>
        /// Значение SmtpEnableSsl.
        /// </summary>
        public static readonly bool DefaultSmtpEnableSsl = false;

        /// <summary>
        /// Gets or sets значение определяющее использование шифрования.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool SmtpEnableSsl { get; set; }

        /// <summary>
        /// Значение SmtpHost.
        /// </summary>
        public static readonly string DefaultSmtpHost = "smtp.mail.example";

        /// <summary>
        /// Gets or sets имя smtp отправителя.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string SmtpHost { get; set; }

        /// <summary>
        /// Значение SmtpPassword.
        /// </summary>
        public static readonly string DefaultSmtpPassword = "pswd";

        /// <summary>
        /// Gets or sets пароль для аутентификации smtp отправителя.
        /// </summary>
        public string SmtpPassword
        {
            get 
            {
                // An empty stored string also yields null, so it is never passed to
                // UnprotectString.
                if (string.IsNullOrEmpty(this.smtpPassword))
                {
                    return null;
                }
                return MonitoringHelper.UnprotectString(this.smtpPassword);
            }
            set { this.smtpPassword = MonitoringHelper.ProtectString(value); }
        }

        /// <summary>
        /// Значение SmtpPort.
        /// </summary>
        public static readonly int DefaultSmtpPort = 25;

        /// <summary>
        /// Gets or sets smtp порт для аутентификации.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int SmtpPort { get; set; }

        /// <summary>
        /// Значение SmtpUsername.
        /// </summary>
        public static readonly string DefaultSmtpUsername = @"monitor@mail.example";

        /// <summary>
        /// Gets or sets имя пользователя для аутентификации  smtp отправителя.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string SmtpUsername { get; set; }

        /// <summary>
        /// Значение SmtpFrom.
        /// </summary>
        public static readonly string DefaultSmtpFrom = @"sender@mail.example";

        /// <summary>
        /// Gets or sets адрес отправителя.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string SmtpFrom { get; set; }

        /// <summary>
        /// Метод возвращающий конфигурацию почтового уведомления к значнию по умолчанию.
        /// </summary>
        public void SetDefaultValues()
        {
            // Deserialization runs no constructors, and every member here is optional. Absent
            // members therefore arrive as 0, false or null, for example TryCount and SmtpPort as
            // 0. The Default values apply only when this method is called.
            this.HealthMonitorLog = DefaultHealthMonitorLog;
            // List defaults are assigned by reference, not copied. Every configuration reset here
            // shares the same static lists, so adding codes to one changes the defaults and all
            // the others. Assign a new list instead of editing the shared one.
            this.MailApplicationExceptions = DefaultMailApplicationExceptions;
            this.MailApplicationLog = DefaultMailApplicationLog;
            this.MailFrontendExceptions = DefaultMailFrontendExceptions;
            this.MailFrontendLog = DefaultMailFrontendLog;
            this.MailHealthMonitorExceptions = DefaultMailHealthMonitorExceptions;
            this.MailSsExceptions = DefaultMailSsExceptions;
            this.MailSsLog = DefaultMailSsLog;
            this.MailStsExceptions = DefaultMailStsExceptions;
            this.MailStsLog = DefaultMailStsLog;
            this.MailSystemExceptions = DefaultMailSystemExceptions;
            this.MailAsmExceptions = DefaultMailAsmExceptions;
            this.MailSystemLog = DefaultMailSystemLog;
            // SendTo shares the DefaultSendTo instance in the same way; put extra recipients in a
            // new list.
            this.SendTo = DefaultSendTo;
            this.SmtpDefaultCredentials = DefaultSmtpDefaultCredentials;
            this.SmtpEnableSsl = DefaultSmtpEnableSsl;
            this.SmtpFrom = DefaultSmtpFrom;
            this.SmtpHost = DefaultSmtpHost;
            // Goes through the SmtpPassword setter, so the default is stored protected like any
            // assigned password.
            this.SmtpPassword = DefaultSmtpPassword;
            this.SmtpPort = DefaultSmtpPort;
            this.SmtpUsername = DefaultSmtpUsername;
            this.TryCount = DefaultTryCount;
            this.WarningDelta = DefaultWarningDelta;
            // MailAsmLog and SmtpSubjectHeader are not reset here and keep their current values.
            this.WarningScale = DefaultWarningScale;
        }
    }
}
