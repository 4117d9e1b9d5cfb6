/*
 * Describes one plugin row together with its type, after checking the row's type ID against the
 * type passed in. The row's XML settings are parsed into a read-only dictionary. ApplySettings can
 * later replace or merge that dictionary, and each read of SerializedSettings turns it back into
 * XML. Settings are handled the same way as in NotifierDescription, but there is no enabled flag.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Notification.Enums;
using PluginType = NortaVio.DSS.Common.Notification.Entities.PluginType;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.Common.Notification.Properties;
using System.Text.RegularExpressions;
using Plugin = NortaVio.DSS.Common.Notification.Entities.Plugin;

namespace NortaVio.DSS.Common.Notification.Data
{
    public class PluginDescription
    {
        /// <summary>
        /// Идентификатор плагина
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Тип плагина
        /// </summary>
        public PluginTypeDescription TypeDescription { get; private set; }

        /// <summary>
        /// Словарь настроек
        /// </summary>
        public IReadOnlyDictionary<string, string> Settings { get; private set; }
        
        /// <summary>
        /// Сериализованное представление настроек
        /// </summary>
        public string SerializedSettings => SerializeSettings();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="plugin">Информация а плагине.</param>
        /// <param name="pluginType">информация о типе плагина</param>
        internal PluginDescription(Plugin plugin, PluginType pluginType)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException("plugin");
            }

            if (pluginType == null)
            {
                throw new ArgumentNullException("pluginType");
            }

            // A mismatch between the plugin's type ID and the type passed in throws, rather than
            // pairing the plugin with another type.
            if (plugin.PluginTypeID != pluginType.ID)
            {
                throw new InvalidOperationException(
                    string.Format(Resources.ErrMsgInconsistantPluginTypeIDs, plugin.PluginTypeID, pluginType.ID));
            }

            TypeDescription = new PluginTypeDescription(pluginType);
            ID = plugin.ID;
            var serializer = new XmlSerializer(typeof(SerializableDictionary));
            // Tabs, newlines and carriage returns are removed from the whole string before XML
            // parsing, including inside values; a null Settings string makes Regex.Replace throw.
            using (var reader = new StringReader(Regex.Replace(plugin.Settings, @"\t|\n|\r", string.Empty)))
            using (var xmlReader = XmlReader.Create(reader))
            {
                var deserializedSettings = (SerializableDictionary)serializer.Deserialize(xmlReader);
                Settings = new ReadOnlyDictionary<string, string>(deserializedSettings);
            }
        }

        /// <summary>
        /// Защита от создания пустого класса.
        /// </summary>
        private PluginDescription()
        {
        }

        /// <summary>
        /// Устанавливает новые настройки плагина
        /// </summary>
        /// <param name="newSettings">Новые настройки</param>
        /// <param name="merge">
        /// Если значение <see cref="true"/> и существующие настройки не пусты, то новые
        /// настройки объединяются с существующими. При возникновении конфликтов приоритет
        /// имеют новые настройки <paramref name="newSettings"/>.
        /// </param>
        public void ApplySettings(IDictionary<string, string> newSettings, bool merge = true)
        {
            if (newSettings == null)
            {
                throw new ArgumentNullException(nameof(newSettings));
            }

            // Without merging, the new dictionary is wrapped, not copied, so later changes the
            // caller makes to it show through Settings.
            if (!merge || Settings == null)
            {
                Settings = new ReadOnlyDictionary<string, string>(newSettings);
            }
            else
            {
                // New values take priority: existing {A=1, B=2} plus new {B=3} gives {B=3, A=1}.
                var mergedSettings = new Dictionary<string, string>(newSettings);
                foreach (var v in Settings)
                {
                    if (!mergedSettings.ContainsKey(v.Key))
                    {
                        mergedSettings.Add(v.Key, v.Value);
                    }
                }

                Settings = new ReadOnlyDictionary<string, string>(mergedSettings);
            }
        }

        /// <summary>
        /// Сериализует настройки в формат XML
        /// </summary>
        /// <returns>Сериализованные настройки</returns>
        private string SerializeSettings()
        {
            // Each read of SerializedSettings copies the current settings and serializes them
            // again.
            var settings = new SerializableDictionary(Settings.ToDictionary(x => x.Key, x => x.Value));
            var serializer = new XmlSerializer(typeof(SerializableDictionary));
            var stringBuilder = new StringBuilder();
            using (var writer = XmlWriter.Create(stringBuilder))
            {
                serializer.Serialize(writer, settings);
                return stringBuilder.ToString();
            }
        }
    }
}
