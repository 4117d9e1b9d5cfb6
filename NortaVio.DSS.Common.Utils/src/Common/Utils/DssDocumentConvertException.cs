/*
 * Defines a family of document-conversion exceptions in which each derived type supplies a fixed
 * category prefix through BaseMessage. The shared base class builds Message from that prefix, a
 * colon and a space, then the text given at construction. Because the base derives from
 * AggregateException, each type can wrap one inner exception or, in most cases, a sequence of
 * them. Callers can catch the base type to handle every category in one place.
 */
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Utils
{

    /// <summary>
    /// Root of the hierarchy. Its own BaseMessage throws NotImplementedException, so reading
    /// Message on a direct instance throws instead of returning text; every subclass overrides
    /// BaseMessage to avoid this.
    /// </summary>
    public class DssDocumentConvertException : AggregateException
    {
        protected virtual string BaseMessage => throw new NotImplementedException("Derived classes should supply base error message.");

        public DssDocumentConvertException(string message)
            : base(message)
        {
        }

        public DssDocumentConvertException(string message, Exception inner)
            : base(message, inner) { }

        /// <summary>
        /// Lets a caller report several failures together through one exception; AggregateException
        /// exposes them via InnerExceptions.
        /// </summary>
        public DssDocumentConvertException(string message, IEnumerable<Exception> inner)
            : base(message, inner) { }

        /// <summary>
        /// For example, a DssDocumentConverterInvalidArgumentsException built with "x" yields its
        /// Russian prefix, then ": x". Because BaseMessage is virtual, the prefix follows the
        /// runtime type even when the exception is caught as the base type.
        /// </summary>
        public override string Message => BaseMessage + ": " + base.Message;
    }

    public class DssDocumentConverterInvalidArgumentsException : DssDocumentConvertException
    {
        /// <summary>
        /// Category prefix for bad arguments, returned as a fixed literal on every read.
        /// </summary>
        protected override string BaseMessage => "Невалидный аргумент";

        public DssDocumentConverterInvalidArgumentsException(string message) : base(message) { }

        public DssDocumentConverterInvalidArgumentsException(string message, Exception inner)
            : base(message, inner) { }

        public DssDocumentConverterInvalidArgumentsException(string message, IEnumerable<Exception> inner)
            : base(message, inner) { }
    }

    public class DssDocumentConverterDocumentFormatException : DssDocumentConvertException
    {
        protected override string BaseMessage => "Ошибка преобразования документа";

        public DssDocumentConverterDocumentFormatException(string message) : base(message) { }

        public DssDocumentConverterDocumentFormatException(string message, Exception inner)
            : base(message, inner) { }

        public DssDocumentConverterDocumentFormatException(string message, IEnumerable<Exception> inner)
            : base(message, inner) { }
    }

    public class DssDocumentConverterInvalidOperationException : DssDocumentConvertException
    {
        /// <summary>
        /// The prefix text refers to plugin control errors, which is the category this type
        /// reports.
        /// </summary>
        protected override string BaseMessage => "Ошибка управления плагином";

        public DssDocumentConverterInvalidOperationException(string message) : base(message) { }

        public DssDocumentConverterInvalidOperationException(string message, Exception inner)
            : base(message, inner) { }

        public DssDocumentConverterInvalidOperationException(string message, IEnumerable<Exception> inner)
            : base(message, inner) { }
    }

    public class DssDocumentConverterFileNotFoundException : DssDocumentConvertException
    {
        /// <summary>
        /// The prefix text says a configuration file could not be read, so the message ties this
        /// type to configuration loading.
        /// </summary>
        protected override string BaseMessage => "Не удалось прочитать файл конфигурации";

        public DssDocumentConverterFileNotFoundException(string message) : base(message) { }

        public DssDocumentConverterFileNotFoundException(string message, Exception inner)
            : base(message, inner) { }

        public DssDocumentConverterFileNotFoundException(string message, IEnumerable<Exception> inner)
            : base(message, inner) { }
    }

    public class DssDocumentConverterInvalidConfigurationException : DssDocumentConvertException
    {
        protected override string BaseMessage => "Ошибка файла конфигурации";

        public DssDocumentConverterInvalidConfigurationException(string message) : base(message) { }

        public DssDocumentConverterInvalidConfigurationException(string message, Exception inner)
            : base(message, inner) { }

        public DssDocumentConverterInvalidConfigurationException(string message, IEnumerable<Exception> inner)
            : base(message, inner) { }
    }

    public class DssDocumentConverterAssemblyLoadingException : DssDocumentConvertException
    {
        /// <summary>
        /// Unlike the other types, this one has only the message and single-inner-exception
        /// constructors, so several load failures cannot be passed as a sequence.
        /// </summary>
        protected override string BaseMessage => "Ошибка при загрузке плагина для преобразования документов";

        public DssDocumentConverterAssemblyLoadingException(string message) : base(message) { }

        public DssDocumentConverterAssemblyLoadingException(string message, Exception inner)
            : base(message, inner) { }
    }
}
