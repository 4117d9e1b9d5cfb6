/*
 * Output objects for notification channels. A Notifier has a destination type, string settings, an
 * enabled flag, a transport plugin and a message plugin, plus reserve flags and an optional
 * ReserveNotifierID. A Plugin gives its kind, its settings and the assembly and type that
 * implement it.
 */
using NortaVio.DSS.Common.Notification.Enums;
using System.Collections.Generic;

namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class Notifier
    {
        public int ID { get; set; }
        public DestinationTypeEnum Type { get; set; }
        public IReadOnlyDictionary<string, string> Settings { get; set; }
        public bool IsEnabled { get; set; }
        public Plugin TransportPlugin { get; set; }
        public Plugin MessagePlugin { get; set; }
        public bool IsForReserve { get; set; }
        public int? ReserveNotifierID { get; set; }
        public bool IsReserved { get; set; }
    }

    public class Plugin
    {
        public int ID { get; set; }
        public IReadOnlyDictionary<string, string> Settings { get; set; }
        public PluginTypeEnum Type { get; set; }

        public string AssemblyName { get; set; }

        public string TypeName { get; set; }
    }
}
