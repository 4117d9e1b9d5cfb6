using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Extensions;

namespace NortaVio.DSS.Common.Utils.Converters
{
    /// <summary>
    /// Класс описывает документ, для конвертации в формат Dss.
    /// </summary>
    [DataContract]
    public class DssDocumentType
    {
        /// <summary>
        /// Расширение файла.
        /// </summary>
        [DataMember]
        public string Extension { get; set; }

        /// <summary>
        /// Список конвертеров для этого формата.
        /// </summary>
        [DataMember]
        public List<DssConverter> Converters { get; set; }
    }

    /// <summary>
    /// Класс описывает конвертер в формат Dss.
    /// </summary>
    [DataContract]
    public class DssConverter
    {
        /// <summary>
        /// Полное имя класса, реализующего конвертер.
        /// </summary>
        [DataMember]
        public string ClassName { get; set; }

        /// <summary>
        /// Сборка, которая будет использоваться при поиске конвертера.
        /// </summary>
        [DataMember]
        public string AssemblyName { get; set; }

        /// <summary>
        /// Приоритет данного конвертера.
        /// </summary>
        [DataMember]
        public uint Priority { get; set; }

        /// <summary>
        /// Параметры конвертера.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Parameters { get; set; }
    }

    /// <summary>
    /// Validate does nothing, so no content of the document type list is ever rejected.
    /// </summary>
    public class ConverterConfiguration : IConfigurationObject
    {
        /// <summary>
        /// Все доступные форматы файлов.
        /// </summary>
        [DataMember]
        public List<DssDocumentType> DssDocumentTypes { get; set; }

        /// <summary>
        /// No checks are performed; any deserialized list is accepted.
        /// </summary>
        public void Validate(bool validaExisting)
        {
        }

        /// <summary>
        /// Starts with an empty list rather than null, so callers can enumerate it without a null
        /// check.
        /// </summary>
        public void SetDefaultValues()
        {
            DssDocumentTypes = new List<DssDocumentType>();
        }
    }
}
