/*
 * Base notification exception. Its Message builds text from a heading taken from the overridable
 * BaseMessage, then the raw message, then the inner exception's message when there is one.
 */
using System;
using NortaVio.DSS.Common.Notification.Enums;

namespace NortaVio.DSS.Common.Notification {
    public class DSSNotificationException : Exception {

        /// <summary>
        /// With no message given, base.Message is the default text from Exception, so Message still
        /// shows the heading.
        /// </summary>
        public DSSNotificationException() {
        }

        public DSSNotificationException(string message) : base(message) {
        }

        public DSSNotificationException(string message, Exception inner) : base(message, inner) {
        }

        public override string Message {
            get {
                if (this.InnerException != null) {
                    // For new DSSNotificationException("x", inner) this yields the heading, "x", a
                    // nested-message label and inner's message, each on its own line.
                    return string.Format("{0}:\r\n{1}\r\nВложенное сообщение:\r\n{2}",
                        this.BaseMessage, base.Message, this.InnerException.Message);
                } else {
                    return string.Format("{0}:\r\n{1}", this.BaseMessage, base.Message);
                }
            }
        }

        protected virtual string BaseMessage {
            get { return "Ошибка при оповещении"; }
        }
    }
}
