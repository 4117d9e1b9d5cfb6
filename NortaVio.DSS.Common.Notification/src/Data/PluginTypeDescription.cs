/*
 * Wraps a plugin type row. The base class splits the row's Name into type name and assembly name,
 * and this class adds the row's ID and a PluginTypeEnum cast from its integer Type. The cast does
 * no range check, so an integer with no matching member is kept as it is.
 */
using NortaVio.DSS.Common.Notification.Entities;
using System;
using PluginTypeEntity = NortaVio.DSS.Common.Notification.Entities.PluginType;
using PluginTypeEnum = NortaVio.DSS.Common.Notification.Enums.PluginTypeEnum;

namespace NortaVio.DSS.Common.Notification.Data
{
    public class PluginTypeDescription: TypeDescription
    {
        /// <summary>
        /// Идентификатор типа плагина
        /// </summary>
        public int ID { get; private set; }
        public PluginTypeEnum Type { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="pluginType">Тип плагина.</param>
        internal PluginTypeDescription(PluginTypeEntity pluginType)
            : base(pluginType.Name)
        {
            // The base constructor has already read pluginType.Name by the time this check runs.
            if (pluginType == null)
            {
                throw new ArgumentNullException("pluginType");
            }

            ID = pluginType.ID;
            Type = (PluginTypeEnum)pluginType.Type;

            if (pluginType.Type == 8 || pluginType.Type == 8)
            {
                if (pluginType.Name.ToLower().Contains("apn"))
                {
                    Type = PluginTypeEnum.APN;
                }

                if (pluginType.Name.ToLower().Contains("fcm"))
                {
                    Type = PluginTypeEnum.APN;
                }
            }
        }

        /// <summary>
        /// Защита от создания пустого класса.
        /// </summary>
        private PluginTypeDescription()
        {
        }
    }
}
