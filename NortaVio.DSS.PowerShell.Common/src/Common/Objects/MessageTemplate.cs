/*
 * PowerShell-side copy of a formatter template, holding its text, destination, recipient, optional
 * scope and owning event's ID; the Get cmdlet emits it and the Set cmdlet accepts it from the
 * pipeline.
 */
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;

namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class MessageTemplate
    {
        public int ID { get; set; }
        public string Template { get; set; }
        public DestinationTypeEnum Destination { get; set; }
        public RecipientTypeEnum Recipient { get; set; }
        public int? ScopeId { get; set; }
        public int EventId { get; set; }
    }
}
