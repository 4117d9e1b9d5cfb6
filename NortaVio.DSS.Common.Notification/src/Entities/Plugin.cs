/*
 * A plain row for a plugin: its ID, its settings XML and the ID of its plugin type.
 */
namespace NortaVio.DSS.Common.Notification.Entities
{
    public class Plugin
    {
        public int ID { get; set; }
        public string Settings { get; set; }
        public int PluginTypeID { get; set; }
    }
}
