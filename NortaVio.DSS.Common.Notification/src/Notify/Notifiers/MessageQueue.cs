namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    using System.Collections.Concurrent;

    using NortaVio.DSS.Common.Notification.Notify.Messages;

    /// <summary>
    /// FIFO-очередь для хранения сообщений.
    /// </summary>
    public class MessageQueue
    {
                /// <summary>
                /// A bounded BlockingCollection, backed by a ConcurrentQueue by default, which
                /// gives FIFO order.
                /// </summary>
                private readonly BlockingCollection<DSSTargetedMessage> messageQueue;

                /// <summary>
                /// Создает очередь сообщений.
                /// </summary>
                /// <param name="maxQueueSize">Максимальный размер очереди.</param>
                /// <param name="queueTimeout">Время ожидания извлечения сообщения в мс.</param>
                internal MessageQueue(int maxQueueSize, int queueTimeout)
        {
            this.MaxQueueSize = maxQueueSize;
                                    this.QueueTimeout = queueTimeout;
                        // The capacity must be positive, or BlockingCollection throws and the
                        // notifier's Initialize fails.
                        messageQueue = new BlockingCollection<DSSTargetedMessage>(this.MaxQueueSize);
        }

                /// <summary>
                /// Максимальный размер очереди.
                /// </summary>
                internal int MaxQueueSize { get; }

                /// <summary>
                /// Время ожидания извлечения сообщения в мс.
                /// </summary>
                internal int QueueTimeout { get; }

        /// <summary>
        /// Возвращает текущее количество сообщений в очереди.
        /// </summary>
        internal int Count => this.messageQueue.Count;

        /// <summary>
        /// Добавляет сообщение в очередь.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        internal void Add(DSSTargetedMessage message)
        {
                        // TryAdd without a timeout never blocks; a full queue fails at once. It
                        // throws after CompleteAdding.
                        if(!messageQueue.TryAdd(message))
            {
                // The text is always "Audit", whatever notifier owns the queue.
                throw new DSSNotificationQueueOverflowException("Audit");
            }
        }

        /// <summary>
        /// Пытается извлечь сообщение из очереди в течение <see cref="QueueTimeout" />.
        /// </summary>
        internal bool TryTake(out DSSTargetedMessage msg)
        {
            // Returns false after the timeout or when the queue is completed and empty. A negative
            // timeout other than -1 throws.
            return messageQueue.TryTake(out msg, this.QueueTimeout);
        }

        /// <summary>
        /// Запрещает добавление новых сообщений в очередь.
        /// </summary>
        internal void CompleteAdding()
        {
                        // Afterwards Add throws, while TryTake still drains what remains.
                        messageQueue.CompleteAdding();
        }
    }
}
