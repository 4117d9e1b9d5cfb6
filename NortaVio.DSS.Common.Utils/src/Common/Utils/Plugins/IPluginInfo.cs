using System.Collections.Generic;

namespace NortaVio.DSS.Common.Utils.Plugins
{
    /// <summary>
    /// Описание зарегистрированного плагина: сборка, класс и параметры инициализации.
    /// </summary>
    public interface IPluginInfo
    {
        string ClassName { get; set; }

        string AssemblyName { get; set; }

        Dictionary<string, string> Parameters { get; set; }
    }

    /// <summary>
    /// Менеджер конфигурации, хранящий список описаний плагинов.
    /// </summary>
    public interface IPluginConfigurationManager<TPluginInfo> where TPluginInfo : IPluginInfo
    {
        List<TPluginInfo> PluginInfos { get; set; }
    }
}
