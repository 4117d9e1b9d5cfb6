using System.Collections.Generic;
using NortaVio.DSS.Common.Notification;
using System.Runtime.Serialization;
using System.ServiceModel;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.SmsProxy.Service.Configuration;
using System.IO;
using System.Security.Policy;
using NortaVio.DSS.Common.Utils.Configuration;

namespace NortaVio.DSS.MonitoringTool.Configuration
{
    /// <summary>
    /// Конфигурация топиков оповещения системы мониторинга
    /// по электронной почте и смс
    /// </summary>
    [DataContract(Namespace = "http://dss.nortavio.example/services/configuration/2015/01/")]
    public class SmsMonitoringConfiguration
    {
        /// <summary>
        /// Created lazily by the SmsManager getter and kept for the life of this object.
        /// </summary>
        private SmsServiceConfigurationManager smsManager;

        /// <summary>
        /// SetDefaultValues gives each configuration its own copy of it.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<List<int>, string>> DefaultLogDict =
            new Dictionary<string, Dictionary<List<int>, string>>();

        /// <summary>
        /// Настройки оповещений
        /// Код реагирования :  [код события: сообщение лога]
        /// </summary>
        [DataMember(IsRequired = true)]
        public Dictionary<string, Dictionary<List<int>, string>> MailLogDict { get; set; }

        /// <summary>
        /// Включены ли оповещения
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool Enabled { get; set; }

        /// <summary>
        /// Телефоны пользователей, которые получают оповещение
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<string> PhoneNumbers { get; set; }

        /// <summary>
        /// Настройка SmtpDefaultCredentials
        /// </summary>
        [DataMember(IsRequired = false)]
        public string SmtpDefaultCredentials { get; set; }

        /// <summary>
        /// Устанавливает значение по умолчанию, если прочитать конфиг не удалось
        /// </summary>
        public void SetDefaultValues()
        {
            MailLogDict = new Dictionary<string, Dictionary<List<int>, string>>(DefaultLogDict);
            PhoneNumbers = new List<string>();
            Enabled = false;
        }

        public SmsServiceConfigurationManager SmsManager
        {
            get
            {
                if (smsManager == null)
                {
                    // SmsConfig.xml is always loaded from the installation folder. The first read
                    // loads it, and later reads reuse the instance without reloading, so changes
                    // to the file are not picked up.
                    var managerPath = Path.Combine(HealthMonitorInstallationPathHelper.GetInstallationPath(), "SmsConfig.xml");
                    var manager = new SmsServiceConfigurationManager(managerPath, false);
                    manager.LoadConfiguration();
                    smsManager = manager;
                }
                return smsManager;
            }
        }
    }
}
