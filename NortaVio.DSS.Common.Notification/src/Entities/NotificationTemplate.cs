/*
 * Holds a template string with its event id, recipient and destination as integers, and an
 * optional scope id.
 */
namespace NortaVio.DSS.Common.Notification.Entities
{
    public class NotificationTemplate
    {
        public int Id { get; set; }

        public string Template { get; set; }

        public int EventId { get; set; }

        public int Recipient { get; set; }

        public int Destination { get; set; }

        public int? ScopeId { get; set; }
    }
}
