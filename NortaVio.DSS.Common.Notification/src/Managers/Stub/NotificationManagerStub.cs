/*
 * Records the last message passed to Notify and reports success without delivering anything;
 * isCritical is ignored and Dispose does nothing.
 */
using System;
using NortaVio.DSS.Common.Notification.Interfaces;
using NortaVio.DSS.Common.Notification.Notify.Messages;

namespace NortaVio.DSS.Common.Notification.Managers.Stub
{
    public class NotificationManagerStub : INotificationManager, IDisposable
    {
        public DSSMessage Message { get; set; }

        public INotificationTraceLog TraceLog { get; set; }
        public INotificationEventLog EventLog { get; set; }

        public bool Notify(DSSMessage message, bool isCritical)
        {
            // Each call overwrites the earlier message, so only the latest one can be inspected.
            Message = message;
            return true;
        }

        public void Notify(DSSMessage message) => Notify(message, false);

        public void Dispose()
        {
            
        }
    }
}
