using System;

namespace NortaVio.DSS.Common.Web.Exceptions
{
    /// <summary>
    /// Исключение работы веб-приложения сервиса DSS.
    /// </summary>
    public class DssWebConfigurationException : Exception
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="DssWebConfigurationException" />.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        // ReSharper disable once UnusedMember.Global
        public DssWebConfigurationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="DssWebConfigurationException" />.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="innerException">Внутреннее исключение.</param>
        // ReSharper disable once UnusedMember.Global
        public DssWebConfigurationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
