namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    using System.Threading;

    /// <summary>
    /// Состояние внутреннего потока модуля оповещения.
    /// </summary>
    internal class ThreadState
    {
        /// <summary>
        /// Событие завершения потока.
        /// </summary>
        internal AutoResetEvent ThreadCompleted { get; set; }

        /// <summary>
        /// Идентификатор потока.
        /// </summary>
        internal int ThreadId { get; set; }
    }
}
