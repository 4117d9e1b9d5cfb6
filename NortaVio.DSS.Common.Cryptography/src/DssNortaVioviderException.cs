using System;

namespace NortaVio.DSS.Common.Cryptography
{
    /// <summary>
    /// Исключение, возникающее при криптографической ошибке работы подсистемы.
    /// </summary>
    public class DssNortaVioviderException : DssException
    {
        ///<inheritdoc/>
        protected override string BaseMessage
        {
            // Prefix text used by the base exception for every cryptographic failure of this kind.
            get { return "Криптографическая ошибка."; }
        }
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DssNortaVioviderException"/> с указанным описанием ошибки.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public DssNortaVioviderException(string message)
          : base(message)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DssNortaVioviderException"/> с указанным описанием ошибки и вложенного исключения.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Внутреннее исключение, вызвавшее текущее исключение.</param>
        public DssNortaVioviderException(string message, Exception inner)
          : base(message, inner)
        {
        }
    }
}
