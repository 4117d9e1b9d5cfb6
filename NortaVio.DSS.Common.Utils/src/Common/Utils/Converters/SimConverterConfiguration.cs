using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Extensions;

namespace NortaVio.DSS.Common.Utils.Converters
{
    /// <summary>
    /// Класс описывает модуль SimConverter
    /// </summary>
    [DataContract]
    public class SimConverterModule
    {
        /// <summary>
        /// Id модуля в базе данных
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Название модуля, отображаемое на странице
        /// </summary>
        [DataMember]
        public string Title { get; set; }

        /// <summary>
        /// Расширение входных данных
        /// </summary>
        [DataMember]
        public string InputExtension { get; set; }

        /// <summary>
        /// Расширение данных от генератора
        /// </summary>
        [DataMember]
        public string GeneratorExtension { get; set; }

        /// <summary>
        /// Расширения выходных данных
        /// </summary>
        [DataMember]
        public string OutputExtension { get; set; }

        /// <summary>
        /// The display text is the title, which may be null.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }
    }
    
    /// <summary>
    /// Validate does nothing, so the lists are accepted as loaded.
    /// </summary>
    public class SimConverterConfiguration : IConfigurationObject
    {
        /// <summary>
        /// Все доступные форматы файлов.
        /// </summary>
        [DataMember]
        public List<DssDocumentType> SimConverters { get; set; }

        /// <summary>
        /// Все доступные модули SimConverter
        /// </summary>
        [DataMember]
        public List<SimConverterModule> SimConverterModules { get; set; }
        

        public void Validate(bool validaExisting)
        {
        }

        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public void SetDefaultValues()
        {
            SimConverters = new List<DssDocumentType>();
            SimConverterModules = new List<SimConverterModule>();
        }
    }
}
