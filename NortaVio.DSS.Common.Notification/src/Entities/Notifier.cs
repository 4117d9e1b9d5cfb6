/*
 * A plain row for a notifier: its settings XML and the IDs of its type and of its transport and
 * formatter plugins.
 */
namespace NortaVio.DSS.Common.Notification.Entities
{
    public class Notifier
    {
        public int ID { get; set; }
        public string Settings { get; set; }
        public int NotifierTypeID { get; set; }
        public int TransportPluginID { get; set; }
        public int FormatterPluginID { get; set; }
    }
}
