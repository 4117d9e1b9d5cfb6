/*
 * Output object for one notification event: its ID, type and level, the delivery destinations it
 * may use, whether notification, admin notification and audit are switched on, and the message
 * templates attached to it.
 */
using NortaVio.DSS.Common.Notification.Audit;
using NortaVio.DSS.Common.Notification.Enums;
using System.Collections.Generic;

namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class Event
    {
        public bool NotificationEnabled { get; set; }
        public bool AdminNotifyEnabled { get; set; }
        public bool AuditEnabled { get; set; }
        public EventTypeEnum EventType { get; set; }
        public EventLevelEnum EventLevel { get; set; }
        public DestinationTypeEnum AllowedDestinations { get; set; }

        public int ID { get; set; }

        public IReadOnlyList<MessageTemplate> MessageTemplates { get; set; }
    }
}
