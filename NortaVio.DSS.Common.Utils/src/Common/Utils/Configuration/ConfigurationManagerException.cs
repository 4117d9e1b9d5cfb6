using System;
using System.Configuration;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Исключения, возникающие при чтении конфигурации.
    /// </summary>
    public class ConfigurationManagerException : Exception
    {
        /// <summary>
        /// Базовое сообщение.
        /// </summary>
        protected readonly string baseMessage = string.Empty;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ConfigurationManagerException"/>.
        /// </summary>
        public ConfigurationManagerException(string message, string baseMsg) : base(message)
        {
            // Stored separately so Message can put it before the passed-in text.
            baseMessage = baseMsg;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ConfigurationManagerException"/>.
        /// </summary>
        public ConfigurationManagerException(string message, string baseMsg, Exception inner) : base(message, inner)
        {
            baseMessage = baseMsg;
        }

        public override string Message
        {
            get
            {
                // Lines are separated with CRLF; the inner exception's message is appended only
                // when one exists.
                if (InnerException != null)
                    return string.Format("{0}:\r\n{1}\r\nВложенное сообщение:\r\n{2}", baseMessage, base.Message, InnerException.Message);
                else
                    return string.Format("{0}:\r\n{1}", baseMessage, base.Message);
            }
        }
    }
}
