/*
 * Base exception whose Message puts BaseMessage in front of the raw message and, when there is an
 * inner exception, adds the whole nested chain after it. Subclasses override BaseMessage to change
 * the prefix and keep this layout.
 */
using System;
using System.Text;

namespace NortaVio.DSS.Common
{
    public class DssException : Exception
    {
        protected virtual string BaseMessage => "Ошибка КриптоПро DSS";

        public override string Message
        {
            get
            {
                if (InnerException != null)
                    return $"{BaseMessage}: {base.Message}\r\nВложенное сообщение:\r\n{FormatInnerExceptionMessage()}";
                return $"{BaseMessage}: {base.Message}";
            }
        }

        public DssException()
        {
        }

        public DssException(string message)
            : base(message)
        {
        }

        public DssException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected string FormatInnerExceptionMessage()
        {
            var sb = new StringBuilder();
            // Walks every level of InnerException, not only the first. Each level is appended as
            // "TypeName: message" with nothing in between, so two nested levels run together on
            // one line.
            for (var e = this.InnerException; e != null; e = e.InnerException)
            {
                sb.AppendFormat("{0}: {1}", e.GetType().Name, e.Message);
            }
            return sb.ToString();
        }
    }
}
