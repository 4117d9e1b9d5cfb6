using System;
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Менеджер конфигурации экземпляра без привязки к типу данных.
    /// </summary>
    public interface IInstanceConfigurationManager
    {
        List<Exception> Errors { get; }

        string AggregatedErrorMessage { get; }

        bool LoadConfiguration();

        bool UpdateConfiguration();

        bool SaveConfiguration();
    }
}
