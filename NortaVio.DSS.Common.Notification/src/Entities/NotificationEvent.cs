/*
 * Holds an event's integer id, name and usage type as plain settable properties.
 */
using NortaVio.DSS.Common.Notification.Enums;

namespace NortaVio.DSS.Common.Notification.Entities
{
    public class NotificationEvent
    {
        public NotificationEvent() { }

        public int Id { get; set; }

        public string Name { get; set; }

        public int UsageType { get; set; }
    }
}
