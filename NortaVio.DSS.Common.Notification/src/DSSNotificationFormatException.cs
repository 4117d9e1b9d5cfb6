/*
 * Signals a formatting failure; its message names the destination type and event type. The default
 * heading is kept because BaseMessage is not overridden here.
 */
using System;
using NortaVio.DSS.Common.Notification.Enums;

namespace NortaVio.DSS.Common.Notification {
    public class DSSNotificationFormatException : DSSNotificationException
    { 
        public DSSNotificationFormatException(DestinationTypeEnum destinationType, EventTypeEnum eventName)
            : base(string.Format("Ошибка при форматировании сообщения типа {0} для события типа {1}",
                destinationType, eventName)) {
        }

        /// <summary>
        /// Same text as the other constructor; the inner exception's message is appended by the
        /// base Message.
        /// </summary>
        public DSSNotificationFormatException(DestinationTypeEnum destinationType, EventTypeEnum eventName, Exception inner)
            : base(string.Format("Ошибка при форматировании сообщения типа {0} для события типа {1}", 
                    destinationType, eventName), inner) {
        }
    }
}
