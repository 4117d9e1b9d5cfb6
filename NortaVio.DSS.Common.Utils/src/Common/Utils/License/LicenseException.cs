namespace NortaVio.DSS.Common.Utils.License
{
    using System;

    /// <summary>
    /// Класс иключения при проверке лицензии.
    /// </summary>
    /// <seealso cref="System.Exception" />
    public class LicenseException : Exception
    {
        /// <summary>
        /// Базовое сообщение об ошибке
        /// </summary>
        protected readonly string baseMessage = "Ошибка при проверке лицензии";

        /// <summary>
        /// Серийный номер лицензии.
        /// </summary>
        protected string serial = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public LicenseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseException"/> class.
        /// </summary>
        /// <param name="serial">The serial.</param>
        /// <param name="message">The message.</param>
        public LicenseException(string serial, string message)
            : base(message)
        {
            // serial may be null. string.Format then prints it as an empty string.
            this.serial = serial;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseException"/> class.
        /// </summary>
        /// <param name="serial">The serial.</param>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public LicenseException(string serial, string message, Exception inner)
            : base(message, inner)
        {
            this.serial = serial;
        }

        /// <summary>
        /// Gets a message that describes the current exception.
        /// </summary>
        /// <returns>Значение свойства <see cref="P:System.Exception.Message" />, если оно не равно null, в противном случае — значение из <see cref="Exception"/>.</returns>
        public override string Message
        {
            get
            {
                // Message is rebuilt on each read and always starts with baseMessage and the
                // serial, which is empty for the one-argument constructor. For example, serial
                // "A1" and message "expired" give "Ошибка при проверке лицензии: Серийный номер:
                // A1\r\nexpired".
                if (InnerException != null)
                {
                    // Only the inner exception's Message is appended, not its stack trace.
                    return string.Format("{0}: Серийный номер: {1}\r\n{2}\r\nВложенное сообщение:\r\n{3}", baseMessage, serial, base.Message, InnerException.Message);
                }
                else
                {
                    return string.Format("{0}: Серийный номер: {1}\r\n{2}", baseMessage, serial, base.Message);
                }
            }
        }
    }
}
