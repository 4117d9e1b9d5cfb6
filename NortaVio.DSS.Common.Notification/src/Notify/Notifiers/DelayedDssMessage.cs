/*
 * Wraps a targeted message with a due time in Unix seconds, the worker thread index it belongs to
 * and a send attempt counter that starts at 1. ShiftMessage builds a new instance instead of
 * changing this one, so each retry gets a copy with a later due time and the next attempt number.
 */
using NortaVio.DSS.Common.Notification.Notify.Messages;

namespace NortaVio.DSS.Common.Notification.Notify.Notifiers 
{
    public class DelayedDssMessage
    {
        private long processTimeUtc;
        private int sendIterationNum = 1;

        public DelayedDssMessage(DSSTargetedMessage message, int threadId, long processTimeUtc)
        {
            Message = message ?? throw new System.ArgumentNullException(nameof(message));
            ThreadId = threadId;
            this.processTimeUtc = processTimeUtc;
        }

        /// <summary>
        /// Used only by ShiftMessage, which sets Message, ThreadId and the counter through its
        /// object initializer.
        /// </summary>
        private DelayedDssMessage(long processTimeUtc)
        {
            this.processTimeUtc = processTimeUtc;
        }

        /// <summary>
        /// Due once the stored time is at or before the current UTC time in Unix seconds; for
        /// example, a due time of 100 counts as expired when the current time is 100.
        /// </summary>
        public bool IsExpired => processTimeUtc <= System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        public int Iteration => sendIterationNum;

        public int ThreadId { get; private set; }

        public DSSTargetedMessage Message { get; private set; }

        public DelayedDssMessage ShiftMessage(long shiftSeconds)
        {
            return new DelayedDssMessage(processTimeUtc + shiftSeconds)
            {
                Message = Message,
                sendIterationNum = sendIterationNum + 1,
                ThreadId = this.ThreadId
            };
        }
    }
}
