/*
 * A plain row for a plugin type, with a type,assembly Name and an integer Type that is cast to
 * PluginTypeEnum.
 */
using System;

namespace NortaVio.DSS.Common.Notification.Entities
{
    public class PluginType
    {
        public int ID { get; set; }
        public string Name { get; set; }

        public int Type { get; set; }
    }
}
