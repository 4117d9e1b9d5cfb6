using System;

namespace NortaVio.DSS.Common.Utils.Logging
{
    /// <summary>
    /// Журнал ошибок загрузки плагинов конвертации.
    /// </summary>
    public interface IConverterPluginLogger
    {
        void PluginLoadError(string message, Exception exception);
    }
}
