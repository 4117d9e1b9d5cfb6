/*
 * Raised when a notifier's message queue is full; the notifier type string goes into the message.
 */
using NortaVio.DSS.Common.Notification.Enums;

namespace NortaVio.DSS.Common.Notification {
    public class DSSNotificationQueueOverflowException : DSSNotificationException
    {
        public DSSNotificationQueueOverflowException(string notifierType)
            : base(string.Format("Очередь сообщений модуля оповещения типа {0} переполнена", notifierType)) {
        }
    }
}
