/*
 * Service operation that takes SMS text plus a parameter dictionary and passes it to the
 * notification manager. Parameter names are matched case-insensitively; Phone is required and
 * SourceDetails is optional. The event type comes from the configured event name, which must parse
 * to an EventTypeEnum value. Each accepted message is also appended to the file log before
 * notification, so it is logged even if the notification fails.
 */
using System;
using System.Collections.Generic;
using NortaVio.DSS.Common.Notification;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Interfaces;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.SmsProxy.Service.Configuration;
using NortaVio.DSS.SmsProxy.Service.Diagnostics;

namespace NortaVio.DSS.SmsProxy.Service
{
    public class SmsService : ISmsService
    {
        /// <summary>
        /// Экземпляр менеджера оповещений
        /// </summary>
        private readonly INotificationInternalManager notificationManager;

        /// <summary>
        /// Менеджер конфигурации
        /// </summary>
        private readonly SmsServiceConfigurationManager configurationManager;

        public SmsService(INotificationInternalManager notificationMgr, SmsServiceConfigurationManager configurationManager)
        {
            notificationManager = notificationMgr;
            this.configurationManager = configurationManager;
        }

        public void SendMessage(string message, IDictionary<string, string> parameters)
        {
            // Copying with an ignore-case comparer lets "phone" match "Phone". A null dictionary,
            // or keys that differ only in case, make the constructor throw.
            var caseInsensitiveParams = new Dictionary<string, string>(parameters, StringComparer.OrdinalIgnoreCase);
            // имя экземпляра
            if (!caseInsensitiveParams.TryGetValue("SourceDetails", out string sourceDetails))
                sourceDetails = string.Empty;

            if (!caseInsensitiveParams.TryGetValue("Phone", out string phone))
                throw new InvalidOperationException(
                    $"Не удалось получить мобильный номер. Имя экземпляра: [{sourceDetails}]");

            // Starts as Notify_Unspecified; the real type is set once the configured name parses.
            var dssMessage = new DSSMessage(EventTypeEnum.Notify_Unspecified)
            {
                Destinations = DestinationDictionary.FromPhone(phone),
            };

            //определить тип события
            if (string.IsNullOrEmpty(configurationManager.Event.Name)
                || !Enum.TryParse(configurationManager.Event.Name, false, out EventTypeEnum evtType))
            {
                throw new InvalidOperationException(
                    $"Не удалось распознать событие по имени. Имя события: [{configurationManager.Event.Name}]");
            }

            // отладочный лог
            SmsServiceFileLog.Write(sourceDetails, phone, message);

            dssMessage.Type = evtType;
            // The instance name travels as SourceDetails and the SMS text as DocumentInfo.
            dssMessage.Parameters.Add("SourceDetails", sourceDetails);
            dssMessage.Parameters.Add("DocumentInfo", message);

            notificationManager.Notify(dssMessage);
        }
    }
}
