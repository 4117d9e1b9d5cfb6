/*
 * Creates loggers of type TLogger that all write through one event source supplied at
 * construction, giving each the factory's instance id and the requested category name. Dispose
 * disposes that shared source and marks the factory as disposed. After that, both creation methods
 * throw ObjectDisposedException, while loggers created earlier keep their reference to the
 * disposed source.
 */
using System;
using System.Diagnostics.Tracing;

namespace NortaVio.DSS.Common.Utils.Logging.EventSource
{
    /// <summary>
    /// Абстрактная фабрика записи событий
    /// </summary>
    public abstract class EventSourceLoggerFactory<TLogger, TEventSource> : ILoggerFactory, IDisposable 
        where TEventSource : EventSourceBase
        where TLogger : EventSourceLogger<TEventSource>, new()
    {
        private bool disposed;
        private readonly string instanceUniqueId;
        private readonly TEventSource eventSource;

        /// <summary>
        /// Конструктор
        /// </summary>
        protected EventSourceLoggerFactory(TEventSource eventSource, string instanceUniqueId)
        {
            // The source is required because every logger this factory makes is initialized with
            // it; a null instance id is accepted.
            this.eventSource = eventSource ?? throw new ArgumentNullException("eventSource");
            this.instanceUniqueId = instanceUniqueId;
        }

        /// <summary>
        /// Создать логгер
        /// </summary>
        public virtual ILogger CreateLogger(string categoryName)
        {
            ThrowIfDisposed();
            // The new() constraint on TLogger lets the factory build it and then call Initialize,
            // the step an EventSourceLogger needs before use.
            var logger = new TLogger();
            logger.Initialize(categoryName, instanceUniqueId, eventSource);
            return logger;
        }

        /// <summary>
        /// Создать логгер приложения
        /// </summary>
        public virtual T CreateApplicationLogger<T>(string categoryName) 
            where T : class, ILogger
        {
            ThrowIfDisposed();
            var logger = new TLogger();
            logger.Initialize(categoryName, instanceUniqueId, eventSource);
            // The as cast returns null instead of throwing when TLogger does not implement T.
            return logger as T;
        }

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

        }

        /// <summary>
        /// Очистка
        /// </summary>
        protected void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls harmless, since the source is
            // disposed only once.
            if (disposing && !disposed)
            {
                eventSource.Dispose();
                disposed = true;
            }
        }

        /// <summary>
        /// Проверка очищенного состояния
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
