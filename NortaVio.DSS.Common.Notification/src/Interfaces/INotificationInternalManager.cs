using System;
using System.Diagnostics.Eventing;
using System.ServiceModel;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.Common.Notification.Interfaces
{
    /// <summary>
    /// Describes method and properties of the notify manager.
    /// </summary>
    public interface INotificationInternalManager : IDisposable
    {
        /// <summary>
        /// Chec availability of concretly destination type
        /// </summary>
        /// <param name="destination">Destination</param>
        /// <returns></returns>
        bool IsDestinationAvailable(DestinationTypeEnum destination);

        /// <summary>
        /// Send notification.
        /// </summary>
        /// <param name="message">Notification message</param>
        /// <exception cref="ArgumentNullException">Throwed when message is null.</exception>
        /// <returns>True if at least one notify will be sended, otherwise - false.</returns>
        bool Notify(DSSMessage message);

        /// <summary>
        /// Send notification to specified notifier.
        /// </summary>
        /// <param name="message">Notification message.</param>
        /// <param name="notifierId">Notifier id</param>
        /// <exception cref="ArgumentNullException">Throwed when message is null.</exception>
        /// <returns>True if at least one notify will be sended, otherwise - false.</returns>
        bool Notify(DSSMessage message, int notifierId);

        /// <summary>
        /// Get or set trace log.
        /// </summary>
        INotificationTraceLog TraceLog { get; set; }

        /// <summary>
        /// Get or set event log.
        /// </summary>
        INotificationEventLog EventLog { get; set; }

    }
}
