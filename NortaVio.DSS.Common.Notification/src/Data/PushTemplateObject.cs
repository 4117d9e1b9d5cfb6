/*
 * Carries a system id, text and payload as plain settable string properties.
 */
namespace NortaVio.DSS.Common.Notification.Data
{
    public class PushTemplateObject
    {
        public string MyDssSystemId { get; set; }

        public string Text { get; set;}

        public string Payload { get;set;  }
    }
}
