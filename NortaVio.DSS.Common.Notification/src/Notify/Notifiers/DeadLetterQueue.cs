/*
 * Holds failed messages in a concurrent first-in, first-out queue with a size cap: callers add
 * entries and later peek at or take them in the order they were added.
 */
using System.Collections.Concurrent;

namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    /// <summary>
    /// Потокобезопасная коллекция для хранения "битых" сообщений
    /// </summary>
    public class DeadLetterQueue
    {
        private readonly ConcurrentQueue<DelayedDssMessage> messageQueue;

        internal DeadLetterQueue(int maxQueueSize, int queueTimeout)
        {
            MaxQueueSize = maxQueueSize;
            QueueTimeout = queueTimeout;
            messageQueue = new ConcurrentQueue<DelayedDssMessage>();
        }

        internal int MaxQueueSize { get; }

        internal int QueueTimeout { get; }

        internal int Count => messageQueue.Count;

        internal void Add(DelayedDssMessage message)
        {
            // Once the count is above MaxQueueSize, new messages are rejected with an overflow
            // exception; older entries are never dropped to make room.
            if (messageQueue.Count > MaxQueueSize)
            {
                throw new DSSNotificationQueueOverflowException(string.Format("Max Dead Message queue size exceeded: {0}", MaxQueueSize));
            }
            messageQueue.Enqueue(message);
        }

        internal bool TryTake(out DelayedDssMessage msg)
        {
            return messageQueue.TryDequeue(out msg);
        }

        internal bool TryPeek(out DelayedDssMessage msg)
        {
            return messageQueue.TryPeek(out msg);
        }
    }
}
