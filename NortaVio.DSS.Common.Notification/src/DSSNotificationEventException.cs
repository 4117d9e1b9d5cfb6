/*
 * Reports errors in notification event handling, changing only the heading that the base Message
 * places before the text.
 */
using System;
using NortaVio.DSS.Common.Notification.Enums;

namespace NortaVio.DSS.Common.Notification {
    public class DSSNotificationEventException : DSSNotificationException
    { 
        public DSSNotificationEventException(string message) : base(message) {
        }

        public DSSNotificationEventException(string message, Exception inner) : base(message, inner) {
        }

        /// <summary>
        /// Replaces the base heading, so Message for this exception starts with the event-specific
        /// line.
        /// </summary>
        protected override string BaseMessage {
            get { return "Ошибка при работе с событиями модуля оповещения"; }
        }
    }
}
