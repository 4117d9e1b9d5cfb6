/*
 * Defines a base exception for custom-configuration errors whose Message puts a category prefix
 * from BaseMessage in front of the caller's text and appends the inner exception's message when
 * there is one. Four derived classes each override BaseMessage with a fixed prefix and only pass
 * their constructor arguments on to the base. The base class supplies no prefix of its own, so
 * reading Message on a plain instance throws.
 */
using System;
using System.Xml.Serialization;

namespace NortaVio.DSS.Common.Utils.CustomConfiguration
{
    /// <summary>
    /// Базовое исключение
    /// </summary>
    public class CustomConfigurationException : Exception
    {
        /// <summary>
        /// Дочерние классы перекрывают свойство, задавая свои стандартные сообщения.
        /// </summary>
        protected virtual string BaseMessage
        {
            get
            {
                // Because of this throw, a direct instance of the base class, or a subclass
                // without the override, fails as soon as Message is read, for example when it is
                // logged.
                throw new NotImplementedException("Derived classes should supply base error message.");
            }
        }

        /// <summary>
        /// Only the given text is stored here; the prefix is added later, each time Message is
        /// read.
        /// </summary>
        public CustomConfigurationException(string message) : base(message) { }

        public CustomConfigurationException(string message, Exception inner) : base(message, inner) { }

        public override string Message
        {
            get
            {
                // Example: an invalid-argument exception with message "x" and no inner exception
                // yields "Неправильный аргумент.: x"; with an inner exception whose message is
                // "y", " Вложенное сообщение: y" is appended.
                if (InnerException != null)
                    return string.Format("{0}: {1} Вложенное сообщение: {2}", BaseMessage, base.Message, InnerException.Message);
                else
                    return string.Format("{0}: {1}", BaseMessage, base.Message);
            }
        }

    }

    /// <summary>
    /// Неправильный аргумент
    /// </summary>
    public class CustomConfigurationInvalidArgumentsException : CustomConfigurationException
    {
        /// <summary>
        /// This prefix already ends in a period, so the formatted Message shows the period followed
        /// directly by the colon.
        /// </summary>
        protected override string BaseMessage
        {
            get { return @"Неправильный аргумент."; }
        }
        public CustomConfigurationInvalidArgumentsException(string message) : base(message) { }
        public CustomConfigurationInvalidArgumentsException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// Не удалось прочитать файл конфигурации
    /// </summary>
    public class CustomConfigurationFileNotFoundException : CustomConfigurationException
    {
        protected override string BaseMessage
        {
            get { return @"Не удалось прочитать файл конфигурации"; }
        }
        public CustomConfigurationFileNotFoundException(string message) : base(message) { }
        public CustomConfigurationFileNotFoundException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// Ошибка в настройках
    /// </summary>
    public class CustomConfigurationInvalidSettingsException : CustomConfigurationException
    {
        protected override string BaseMessage
        {
            get { return @"Экземпляр веб-приложения настроен некорректно."; }
        }
        public CustomConfigurationInvalidSettingsException(string message) : base(message) { }
        public CustomConfigurationInvalidSettingsException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// Ошибка в настройках отображения
    /// </summary>
    public class CustomConfigurationInvalidConfigurationException : CustomConfigurationException
    {
        protected override string BaseMessage
        {
            get { return @"Ошибка в настройках отображения веб-интерфейса"; }
        }
        public CustomConfigurationInvalidConfigurationException(string message) : base(message) { }
        public CustomConfigurationInvalidConfigurationException(string message, Exception inner) : base(message, inner) { }
    }
}
