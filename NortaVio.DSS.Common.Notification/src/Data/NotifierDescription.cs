/*
 * Combines a stored notifier row with its type and with its transport and formatter plugin
 * descriptions, after checking that the IDs in the row match each object passed in. The row's
 * settings are SerializableDictionary XML. They are parsed once into a read-only dictionary, which
 * ApplySettings can later replace or merge with new values, and SerializedSettings turns them back
 * into XML each time it is read. IsEnabled comes from the Enabled setting and is true when that
 * key is missing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.Common.Notification.Properties;
using NotifierType = NortaVio.DSS.Common.Notification.Entities.NotifierType;

namespace NortaVio.DSS.Common.Notification.Data
{
    public class NotifierDescription
    {
        /// <summary>
        /// Описание транспортного плагина
        /// </summary>
        public PluginDescription TransportPluginDescription { get; private set; }

        /// <summary>
        /// Описание плагина форматирования сообщения
        /// </summary>
        public PluginDescription FormatterPluginDescription { get; private set; }

        /// <summary>
        /// Описание типа оповещателя
        /// </summary>
        public NotifierTypeDescription Type { get; private set; }

        /// <summary>
        /// Идентификатор оповещателя
        /// </summary>
        public int ID { get; private set; }
        
        /// <summary>
        /// Словарь настроек
        /// </summary>
        public IReadOnlyDictionary<string, string> Settings { get; private set; }

        /// <summary>
        /// Признак активности плагина
        /// </summary>
        public bool IsEnabled { get; private set; }

        /// <summary>
        /// Сериализованное представление настроек
        /// </summary>
        public string SerializedSettings => SerializeSettings();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="notifier">Информация об оповещателе.</param>
        /// <param name="notifierType">Информация о типе оповещателя.</param>
        /// <param name="transportPluginDesc">Информация о транспортном плагине.</param>
        /// <param name="formatterPluginDesc">Информация о плагине формирования текста сообщения.</param>
        internal NotifierDescription(Notifier notifier, NotifierType notifierType,
            PluginDescription transportPluginDesc, PluginDescription formatterPluginDesc)
        {
            if (notifier == null)
            {
                throw new ArgumentNullException(nameof(notifier));
            }

            if (notifierType == null)
            {
                throw new ArgumentNullException(nameof(notifierType));
            }

            if (transportPluginDesc == null)
            {
                throw new ArgumentNullException(nameof(transportPluginDesc));
            }

            if (formatterPluginDesc == null)
            {
                throw new ArgumentNullException(nameof(formatterPluginDesc));
            }

            // A mismatch between the row's IDs and the objects passed in throws, rather than
            // pairing a notifier with another type or plugin.
            if (notifier.NotifierTypeID != notifierType.ID)
            {
                throw new InvalidOperationException(string.Format(
                    Resources.ErrMsgInconsistantNotifierTypeIDs, notifier.NotifierTypeID, notifierType.ID));
            }

            if (notifier.TransportPluginID != transportPluginDesc.ID)
            {
                throw new InvalidOperationException(string.Format(
                    Resources.ErrMsgInconsistantNotifierPluginTypeIDs, "транспортного", notifier.TransportPluginID,
                    transportPluginDesc.ID));
            }

            if (notifier.FormatterPluginID != formatterPluginDesc.ID)
            {
                throw new InvalidOperationException(string.Format(
                    Resources.ErrMsgInconsistantNotifierPluginTypeIDs, "форматирования сообщений",
                    notifier.FormatterPluginID, formatterPluginDesc.ID));
            }

            TransportPluginDescription = transportPluginDesc;
            FormatterPluginDescription = formatterPluginDesc;
            Type = new NotifierTypeDescription(notifierType);
            ID = notifier.ID;

            var serializer = new XmlSerializer(typeof(SerializableDictionary));
            // Tabs, newlines and carriage returns are removed from the whole string before
            // parsing, including any inside values. A null Settings string makes Regex.Replace
            // throw.
            using (var reader = new StringReader(Regex.Replace(notifier.Settings, @"\t|\n|\r", string.Empty)))
            using (var xmlReader = XmlReader.Create(reader))
            {
                var deserializedSettings = (SerializableDictionary)serializer.Deserialize(xmlReader);
                Settings = new ReadOnlyDictionary<string, string>(deserializedSettings);
            }

            var isEnbaled = false;
            if (Settings.ContainsKey("Enabled"))
            {
                // A value that bool.TryParse rejects, such as yes, leaves isEnbaled false, so the
                // notifier counts as disabled. True and false are accepted in any letter case.
                bool.TryParse(Settings["Enabled"], out isEnbaled);
            }
            else
            {
                // When there is no Enabled key, the notifier is treated as enabled.
                isEnbaled = true;
            }
            IsEnabled = isEnbaled;
        }

        /// <summary>
        /// Защита от создания пустого класса
        /// </summary>
        protected NotifierDescription()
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

            // In replace mode the new dictionary becomes the whole settings set and is wrapped,
            // not copied. IsEnabled is not recomputed on this path and keeps its previous value.
            if (!merge || Settings == null)
            {
                Settings = new ReadOnlyDictionary<string, string>(newSettings);
            }
            else
            {
                // New values win on conflict: existing {Enabled=true, Host=a} merged with new
                // {Host=b} gives {Host=b, Enabled=true}.
                var mergedSettings = new Dictionary<string, string>(newSettings);
                foreach (var v in Settings)
                {
                    if (!mergedSettings.ContainsKey(v.Key))
                    {
                        mergedSettings.Add(v.Key, v.Value);
                    }
                }
                // In merge mode a missing Enabled key gives true, as in the constructor.
                var isEnbaled = false;
                if (mergedSettings.ContainsKey("Enabled"))
                {
                    bool.TryParse(mergedSettings["Enabled"], out isEnbaled);
                }
                else
                {
                    isEnbaled = true;
                }
                IsEnabled = isEnbaled;
                Settings = new ReadOnlyDictionary<string, string>(mergedSettings);
            }

            
        }

        /// <summary>
        /// Сериализует настройки в формат XML
        /// </summary>
        /// <returns>XML-представление настроек</returns>
        private string SerializeSettings()
        {
            // Runs on every read of SerializedSettings and builds a fresh copy and a fresh XML
            // string each time.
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
