using System;
using System.Security.Claims;
using NortaVio.DSS.Common;

namespace NortaVio.DSS.Common.Notification.Managers
{
    /// <summary>
    ///     Исключение для формирования сообщений об ошибке записи аудита.
    /// </summary>
    public class DssAuditException : Exception
    {
        /// <summary>
        ///     Создает новый экземпляр класса <see cref="DssAuditException" />.
        /// </summary>
        public DssAuditException()
        {
        }

        /// <summary>
        ///     Создает новый экземпляр класса <see cref="DssAuditException" />.
        /// </summary>
        public DssAuditException( string message ) : base( message )
        {
        }

        /// <summary>
        ///     Создает новый экземпляр класса <see cref="DssAuditException" />.
        /// </summary>
        public DssAuditException( string message, Exception inner ) : base( message, inner )
        {
        }

        /// <summary>
        ///     Получает сообщение об ошибке.
        /// </summary>
        public override string Message
        {
            get
            {
                // The inner message is appended only when a cause exists, so the text never ends
                // with an empty nested section.
                if ( InnerException != null )
                {
                    // The base message leads, then the specific message, then the inner one, each
                    // on its own line.
                    return $"{BaseMessage}:\r\n{base.Message}\r\nВложенное сообщение:\r\n{InnerException.Message}";
                }

                return $"{BaseMessage}:\r\n{base.Message}";
            }
        }

        #region properties

        /// <summary>
        ///     Получает базовое сообщение об ошибке.
        /// </summary>
        protected virtual string BaseMessage
        {
            // Derived exceptions override this to change the leading line while keeping the layout
            // of Message.
            get
            {
                return "Ошибка при записи сообщения аудита.";
            }
        }

        #endregion
    }
}
