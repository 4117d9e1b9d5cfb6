using System;
using NortaVio.DSS.Common.Utils.Properties;

namespace NortaVio.DSS.Common.Utils.License
{
    /// <summary>
    /// Класс, описывающий исключительную ситацию DSSLicenseManager
    /// </summary>
    public class DSSLicenseManagerException : Exception
    {
        /// <summary>
        /// Базовое сообщение об ошибке
        /// </summary>
        protected readonly string baseMessage = Resources.DSSLicMgrExcBaseMsg;

        /// <summary>
        /// Инициализирует новый экземпляр класса DSSLicenseManagerException
        /// </summary>
        /// <param name="message">Сообщение об ошибке</param>
        public DSSLicenseManagerException(string message) : base(message)
        { }

        /// <summary>
        /// Инициализирует новый экземпляр класса DSSLicenseManagerException
        /// </summary>
        /// <param name="message">Сообщение об ошибке</param>
        /// <param name="inner">Внутреннее исключение</param>
        public DSSLicenseManagerException(string message, Exception inner) : base(message, inner)
        { }

        /// <summary>
        /// Текст сообщения об ошибке
        /// </summary>
        public override string Message
        {
            get
            {
                // The nested exception's text is included only when there is one. With an inner
                // exception the result is the prefix, the message, a "Вложенное сообщение" line,
                // and then the inner text, each separated by CRLF.
                if (InnerException != null)
                {
                    return String.Format("{0}:\r\n{1}\r\nВложенное сообщение:\r\n{2}", baseMessage, base.Message, InnerException.Message);
                }

                // Without an inner exception the result is the resource prefix, a colon, CRLF, and
                // then the message passed to the constructor. The prefix comes from the resource
                // string read when the exception is constructed.
                return String.Format("{0}:\r\n{1}", baseMessage, base.Message);
            }
        }
    }
}
