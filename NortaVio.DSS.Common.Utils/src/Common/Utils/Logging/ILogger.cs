/*
 * Defines the logging abstraction. ILogger has a single WriteCore entry point that takes an event
 * type, an id, a state, an exception and a formatter. A factory creates loggers by category name.
 * Logger<T> asks the factory for a logger named after T's full name and forwards every write to
 * it. LoggerExtensions adds one helper per level; each passes the message as state with event id
 * zero and a shared formatter that joins the message with the formatted exception chain.
 */
using System;
using System.Diagnostics;

namespace NortaVio.DSS.Common.Utils.Logging
{
    /// <summary>
    /// Журнал событий приложения.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Записать событие.
        /// </summary>
        /// <returns>true, если событие записано.</returns>
        bool WriteCore(TraceEventType eventType, int eventId, object state, Exception exception, Func<object, Exception, string> formatter);
    }

    /// <summary>
    /// Журнал событий, названный по типу <typeparamref name="T"/>.
    /// </summary>
    public interface ILogger<T> : ILogger
    {
    }

    /// <summary>
    /// Фабрика журналов.
    /// </summary>
    public interface ILoggerFactory
    {
        /// <summary>
        /// Создать журнал с указанным именем.
        /// </summary>
        ILogger CreateLogger(string categoryName);
    }

    /// <summary>
    /// Уровень записи.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Information,
        Warning,
        Error,
        Critical,
        None
    }

    /// <summary>
    /// Журнал, созданный фабрикой для типа <typeparamref name="T"/> (регистрируется в контейнере как ILogger&lt;&gt;).
    /// </summary>
    public class Logger<T> : ILogger<T>
    {
        /// <summary>
        /// Created once in the constructor; every write is delegated to it.
        /// </summary>
        private readonly ILogger logger;

        public Logger(ILoggerFactory factory)
        {
            // This goes through the Type overload in LoggerExtensions, so the category is
            // typeof(T).FullName. For example, T = A.B.Foo gives the category "A.B.Foo".
            logger = factory.CreateLogger(typeof(T));
        }

        public bool WriteCore(TraceEventType eventType, int eventId, object state, Exception exception, Func<object, Exception, string> formatter)
        {
            return logger.WriteCore(eventType, eventId, state, exception, formatter);
        }
    }

    /// <summary>
    /// Методы записи в журнал по уровням.
    /// </summary>
    public static class LoggerExtensions
    {
        /// <summary>
        /// Without an exception, the state is converted with Convert.ToString, so a null message
        /// becomes an empty string. With an exception, the message, a newline and the
        /// ExceptionFormatter text are joined.
        /// </summary>
        private static readonly Func<object, Exception, string> MessageFormatter =
            (state, ex) => ex == null ? Convert.ToString(state) : state + Environment.NewLine + ExceptionFormatter.FormatException(ex);

        public static ILogger CreateLogger(this ILoggerFactory factory, Type type)
        {
            return factory.CreateLogger(type.FullName);
        }

        public static bool WriteVerbose(this ILogger logger, string message, Exception exception = null)
        {
            // The result is whatever the underlying WriteCore returns, true only if that logger
            // reports the event as written.
            return logger.WriteCore(TraceEventType.Verbose, 0, message, exception, MessageFormatter);
        }

        public static bool WriteInformation(this ILogger logger, string message, Exception exception = null)
        {
            return logger.WriteCore(TraceEventType.Information, 0, message, exception, MessageFormatter);
        }

        public static bool WriteWarning(this ILogger logger, string message, Exception exception = null)
        {
            return logger.WriteCore(TraceEventType.Warning, 0, message, exception, MessageFormatter);
        }

        public static bool WriteError(this ILogger logger, string message, Exception exception = null)
        {
            return logger.WriteCore(TraceEventType.Error, 0, message, exception, MessageFormatter);
        }

        public static bool WriteCritical(this ILogger logger, string message, Exception exception = null)
        {
            return logger.WriteCore(TraceEventType.Critical, 0, message, exception, MessageFormatter);
        }
    }
}
