/*
 * Accepts DSS messages through two Notify overloads, one taking a critical flag and returning a
 * bool; its trace and event logs are settable properties.
 */
using System;
using NortaVio.DSS.Common.Notification.Notify.Messages;

namespace NortaVio.DSS.Common.Notification.Interfaces
{
    public interface INotificationManager : IDisposable
    {
        void Notify(DSSMessage message);
        bool Notify(DSSMessage message, bool isCritical);
        INotificationTraceLog TraceLog { get; set; }
        INotificationEventLog EventLog { get; set; }
    }
}
