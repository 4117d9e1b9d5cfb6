/*
 * Holds SMTP and mail notification settings in a data contract, with static default values that
 * SetDefaultValues copies onto an instance. Two settings are serialized through private backing
 * strings instead of their public properties. The password is kept in protected form and
 * unprotected on read; the warning time scale is kept as its name. Other data members serialize
 * directly, and only MailLogDict is marked required.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using NortaVio.DSS.MonitoringTool.Tester;

namespace NortaVio.DSS.MonitoringTool.Configuration
{
    [DataContract(Namespace = "http://dss.vendor.example/services/configuration/2015/01/")]
    public class SmtpMonitoringConfiguration
    {
        #region Значения свойств по умолчанию

        /// <summary>
        /// SetDefaultValues assigns the shared list itself, and a copy of the dictionary.
        /// </summary>
        public static readonly List<string> DefaultSendTo = new List<string> { "monitoring@mail.example" };

        public static readonly int DefaultTryCount = 1;

        public static readonly Dictionary<string, List<int>> DefaultLogDict = new Dictionary<string, List<int>>();

        public static readonly int DefaultWarningDelta = 1;

        public static readonly TimeScale DefaultWarningScale = TimeScale.Days;

        public static readonly bool DefaultSmtpDefaultCredentials = false;

        public static readonly bool DefaultSmtpEnableSsl = false;

        public static readonly int? DefautHeartBeatPeriod = null;

        public static readonly string DefaultSmtpHost = "smtp.mail.example";

        public static readonly string DefaultSmtpPassword = "<smtp-password>";

        public static readonly int DefaultSmtpPort = 25;

        public static readonly string DefaultSmtpUsername = "monitoring@mail.example";

        public static readonly string DefaultSmtpFrom = "sender@mail.example";
        #endregion

        /// <summary>
        /// The SmtpPassword setter stores the result of MonitoringHelper.ProtectString here, so
        /// what gets serialized is the protected form.
        /// </summary>
        [DataMember(IsRequired = false)]
        private string smtpPassword;

        /// <summary>
        /// WarningScale is not a data member itself; it converts to and from this name through
        /// TimeScale.GetTypeByName and ToString.
        /// </summary>
        [DataMember(IsRequired = false)]
        private string warningScale;
        #region Свойства

        [DataMember(IsRequired = false)]
        public List<string> SendTo { get; set; }

        [DataMember(IsRequired = false)]
        public int TryCount { get; set; }

        [DataMember(IsRequired = true)]
        public Dictionary<string, List<int>> MailLogDict { get; set; }

        [DataMember(IsRequired = false)]
        public int WarningDelta { get; set; }

        /// <summary>
        ///  Время в развернутом выде. Тестер должен сообщить об ошибке, если предупреждение уже было много раз (WarningDelta WarningScale) назад.
        /// </summary>
        public TimeScale WarningScale
        {
            get { return TimeScale.GetTypeByName(warningScale); }
            set { warningScale = value.ToString(); }
        }

        [DataMember(IsRequired = false)]
        public string SmtpSubjectHeader { get; set; }

        [DataMember(IsRequired = false)]
        public bool SmtpDefaultCredentials { get; set; }

        [DataMember(IsRequired = false)]
        public bool SmtpEnableSsl { get; set; }

        [DataMember(IsRequired = false)]
        public string SmtpHost { get; set; }

        public string SmtpPassword
        {
            get
            {
                // A missing or empty stored value yields null without any unprotect call.
                if (string.IsNullOrEmpty(smtpPassword))
                {
                    return null;
                }

                return MonitoringHelper.UnprotectString(smtpPassword);
            }
            set
            {
                smtpPassword = MonitoringHelper.ProtectString(value);
            }
        }

        [DataMember(IsRequired = false)]
        public int SmtpPort { get; set; }

        [DataMember(IsRequired = false)]
        public string SmtpUsername { get; set; }

        [DataMember(IsRequired = false)]
        public string SmtpFrom { get; set; }

        [DataMember(IsRequired = false)]
        public int? HeartBeatPeriod { get; set; }

        #endregion

        public void SetDefaultValues()
        {
            // Adding entries to this instance's MailLogDict leaves DefaultLogDict unchanged,
            // whereas adding to SendTo also changes DefaultSendTo for every later call.
            MailLogDict = new Dictionary<string, List<int>>(DefaultLogDict);
            SendTo = DefaultSendTo;
            SmtpDefaultCredentials = DefaultSmtpDefaultCredentials;
            SmtpEnableSsl = DefaultSmtpEnableSsl;
            SmtpFrom = DefaultSmtpFrom;
            SmtpHost = DefaultSmtpHost;
            // Assigning through the property sends the default password through ProtectString,
            // like any other value.
            SmtpPassword = DefaultSmtpPassword;
            SmtpPort = DefaultSmtpPort;
            SmtpUsername = DefaultSmtpUsername;
            TryCount = DefaultTryCount;
            WarningDelta = DefaultWarningDelta;
            WarningScale = DefaultWarningScale;
            HeartBeatPeriod = DefautHeartBeatPeriod;
        }
    }
}
