/*
 * Contract for a plugin that sends a notification for an event type with named parameters.
 */
using NortaVio.DSS.Common.Notification.Enums;
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Plugins
{
    public interface INotificationPlugin:IDSSPlugin
    {
        void SendNotification(EventTypeEnum eventType, IDictionary<string, object> parameters);
    }
}
