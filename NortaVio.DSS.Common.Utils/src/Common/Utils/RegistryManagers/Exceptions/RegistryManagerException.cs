namespace NortaVio.DSS.Common.Utils.RegistryManagers.Exceptions
{
    using System;

    /// <summary>
    /// Базовое исключение класса.
    /// </summary>
    public class RegistryManagerException : Exception
    {
        /// <summary>
        /// Свойство хранит базовое сообщения об ошибке.
        /// Это свойство само заполняется конструкторами классов исключений на основе предопределённых сообщений об ошибках.
        /// </summary>
        protected readonly string BaseMessage;

        /// <summary>
        /// Initializes a new instance of the RegistryManagerException class.
        /// </summary>
        public RegistryManagerException(string message, string baseMsg)
            : base(message)
        {
            this.BaseMessage = baseMsg;
        }

        /// <summary>
        /// Initializes a new instance of the RegistryManagerException class.
        /// </summary>
        public RegistryManagerException(string message, string baseMsg, Exception inner)
            : base(message, inner)
        {
           this.BaseMessage = baseMsg;
        }

        /// <summary>
        /// Gets сообщение об ошибке.
        /// </summary>
        public override string Message
        {
            get
            {
                if (InnerException != null)
                {
                    // BaseMessage comes first and the inner exception's Message follows, so nested
                    // RegistryManagerExceptions repeat their base text at each level.
                    return string.Format("{0}:\r\n{1}\r\nВложенное сообщение:\r\n{2}", BaseMessage, base.Message, InnerException.Message);
                }
                // Example: a base message "Read error" and a message "No key" give "Read
                // error:\r\nNo key".
                return string.Format("{0}:\r\n{1}", BaseMessage, base.Message);
            }
        }
    }
}
