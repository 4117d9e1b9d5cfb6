using System.Collections.Generic;
using NortaVio.DSS.Common.Utils.Configuration;

namespace NortaVio.DSS.Common.Utils.Converters
{
    /// <summary>
    /// Менеджер конфигурации плагинов конвертации: типы документов и их конвертеры.
    /// </summary>
    public interface IConverterConfigurationManager : IInstanceConfigurationManager
    {
        List<DssDocumentType> DocumentTypes { get; set; }
    }
}
