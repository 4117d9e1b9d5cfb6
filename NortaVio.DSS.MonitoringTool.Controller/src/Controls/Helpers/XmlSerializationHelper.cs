using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using NortaVio.DSS.Common.Notification.Managers;

namespace NortaVio.DSS.MonitoringTool.Controller.Controls.Helpers
{
    /// <summary>
    /// Сериализация настроек плагина рассылки (словарь ключ/значение в XML, как в хранилище оповещений)
    /// </summary>
    internal static class XmlSerializationHelper
    {
        /// <summary>
        /// Разбирает сохранённые настройки плагина; пустая строка даёт пустой словарь
        /// </summary>
        public static Dictionary<string, string> DeserializeSettings(string settings)
        {
            if (string.IsNullOrEmpty(settings))
            {
                return new SerializableDictionary();
            }

            using (var reader = XmlReader.Create(new StringReader(settings)))
            {
                return (SerializableDictionary)new XmlSerializer(typeof(SerializableDictionary)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Сериализует настройки плагина в XML-строку
        /// </summary>
        public static string SerializeSettings(SerializableDictionary settings)
        {
            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb))
            {
                new XmlSerializer(typeof(SerializableDictionary)).Serialize(writer, settings);
            }

            return sb.ToString();
        }
    }
}
