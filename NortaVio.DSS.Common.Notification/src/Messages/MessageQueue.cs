/*
 * Buffers targeted messages in a thread-safe first-in, first-out queue with a size cap; Push waits
 * briefly for room, and Pop returns the oldest message or null.
 */
using System.Collections.Concurrent;
using System.Threading;
using NortaVio.DSS.Common.Notification.Notify.Messages;

namespace NortaVio.DSS.Common.Notification.Messages
{
    public class MessageQueue
    {
		private const int RETRY_COUNT = 30;
		private const int WAIT_TIMER = 30;

		internal MessageQueue(int maxQueueSize, int minQueueSize)
		{
			MaxQueueSize = maxQueueSize;
			MinQueueSize = minQueueSize;
			messageQueue = new ConcurrentQueue<DSSTargetedMessage>();
		}

		internal int MaxQueueSize { get; private set; }

		internal int MinQueueSize { get; private set; }

		internal int Count { get { return messageQueue.Count; } }

		internal void Push(DSSTargetedMessage message)
		{
			// If the queue is still full after 30 checks, about 1 ms apart, the loop ends and the
			// message is dropped without an error.
			for (int i = 0; i < RETRY_COUNT; i++)
			{
				// A message is added only while Count + 1 < MaxQueueSize, so a maximum of 10 holds
				// at most 9 messages.
				if (messageQueue.Count + 1 < MaxQueueSize)
				{
					messageQueue.Enqueue(message);
					return;
				}
				Thread.Sleep(1);
			}
		}

		internal DSSTargetedMessage Pop()
		{
			DSSTargetedMessage message = null;
			if (messageQueue.TryDequeue(out message))
			{
				return message;
			}
			// An empty queue gives null rather than throwing.
			return null;
		}

		#region fields
		private ConcurrentQueue<DSSTargetedMessage> messageQueue;
		#endregion
    }
}
