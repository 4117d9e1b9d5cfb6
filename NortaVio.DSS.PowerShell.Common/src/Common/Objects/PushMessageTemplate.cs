/*
 * A plain data object for a push message: an event ID and its EventTypeEnum type, a MyDssSystemId
 * value, a payload and text.
 */
using NortaVio.DSS.Common.Notification.Enums;

namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class PushMessageTemplate
    {
        public int EventId { get; set; }
        public EventTypeEnum EventType { get; set; }
        public string MyDssSystemId { get; set; }
        public string Payload { get; set; }
        public string Text { get; set; }
    }
}
