/*
 * Keeps a plugin registry in configuration and creates plugin instances from assemblies by
 * reflection. ConfigManager is never assigned in this base class, so derived code must set it
 * before PluginInfos, RegisterPlugin or UnregisterPlugin is used. RegisterPlugin loads the plugin
 * before touching configuration, then reloads configuration, rejects a duplicate, appends the
 * entry and saves. UnregisterPlugin reloads configuration, finds the matching entry, removes it,
 * saves, and only then drops a loaded instance of that class. Registry matches compare the class
 * name and the assembly file name without its directory, ignoring case.
 */
namespace NortaVio.DSS.Common.Utils.Plugins
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Common.Plugins;
    using NortaVio.DSS.Common.Utils.Configuration;


    public abstract class PluginManagerBase<TPlugin, TConfigurationManager, TPluginInfo>
        where TPlugin: class
        where TConfigurationManager : IInstanceConfigurationManager, IPluginConfigurationManager<TPluginInfo>
        where TPluginInfo : class, IPluginInfo, new()

    {
            /// <summary>
            /// Dereferenced by PluginInfos and by both register methods, so it must be set first.
            /// </summary>
            protected TConfigurationManager ConfigManager;

        public abstract void InitializeManager(IConfigurationProvider provider);

            /// <summary>
            /// Получает список плагинов.
            /// <remarks>
            /// Список плагинов подгружается из конфигурационного файла сервиса, определяется
            /// в веб-настройках сервиса.
            /// </remarks>
            /// </summary>
            public List<TPluginInfo> PluginInfos { get { return ConfigManager.PluginInfos; } }

            /// <summary>
            /// Set once in the constructor; LoadPlugin puts it in front of relative assembly names.
            /// </summary>
            protected string PluginsDefaultDirectory { get; }

            /// <summary>
            /// Список загруженных плагинов, без конкретной специализации.
            /// </summary>
            protected List<TPlugin> LoadedPlugins = new List<TPlugin>();


            protected readonly object SyncRoot = new object();

            /// <summary>
            /// Создает экземляр менеджера плагинов по указанной пути до базовой директории сервиса.
            /// </summary>
            /// <param name="applicationType">Тип приложения для установщика.</param>
            /// <param name="pluginDirectory">Путь до директории с плагинами относительно базового
            /// пути директории.</param>
            /// <exception cref="System.InvalidOperationException"/>
            protected PluginManagerBase(MsiManager.ProductType applicationType, string pluginDirectory )
            {
                // A null or empty path fails here, before any installer lookup is made.
                if(string.IsNullOrEmpty(pluginDirectory))
                {
                    throw new InvalidOperationException("Не задан путь к директории с плагинами.");
                }
                var msiMgr = new MsiManager(applicationType);
                // Joined by plain concatenation with no separator added, so the two parts must
                // already supply one between them.
                PluginsDefaultDirectory = msiMgr.InstallDirectory + pluginDirectory;
            }

            /// <summary>
            /// Регистрирует плагин в конфигурации.
            /// <remarks>
            /// В случае успешного сохранения конфигурации возвращается значение регистрируемого
            /// плагина, иначе выбрасывается исключение.
            /// </remarks>
            /// </summary>
            /// <param name="pluginInfo">Интересующий экземпляр плагина.</param>
            /// <returns>Возвращает зарегистрированный плагин.</returns>
            public virtual TPluginInfo RegisterPlugin(TPluginInfo pluginInfo)
            {
                if (string.IsNullOrEmpty(pluginInfo.AssemblyName))
                {
                    throw new DssDocumentConverterInvalidArgumentsException(
                        "Не задан путь до файла сборки плагина.");
                }

                // Loading comes first, so an assembly that cannot be loaded, or that has no single
                // matching type, throws before configuration is read or written.
                var plugin = LoadPlugin(pluginInfo);
                // When no class was given, the name of the type LoadPlugin picked is stored, so
                // the saved entry points at one exact class.
                if (string.IsNullOrEmpty(pluginInfo.ClassName))
                {
                    pluginInfo.ClassName = plugin.GetType().ToString();
                }

                // Configuration is read again so that the duplicate check and the save below work
                // on the stored data.
                if (!ConfigManager.LoadConfiguration())
                {
                    throw new ConfigurationManagerException(
                        ConfigManager.AggregatedErrorMessage,
                        "Ошибка загрузки и чтения конфигурации.");
                }

                // Only the file name is compared, so "C:\P\a.dll" and "a.dll" count as the same
                // assembly.
                var assembly = Path.GetFileName(pluginInfo.AssemblyName);
                TPluginInfo existsPluginInfo;
                if (CheckPluginExists(PluginInfos, pluginInfo.ClassName, assembly, out existsPluginInfo))
                {
                    throw new DssDocumentConverterInvalidOperationException(
                        "Плагин [класс:" + existsPluginInfo.ClassName +
                        ", сборка:" + existsPluginInfo.AssemblyName + " уже зарегистрирован");
                }

                PluginInfos.Add(pluginInfo);
                // A failed save throws InvalidOperationException carrying the manager's aggregated
                // message.
                if (!ConfigManager.SaveConfiguration())
                {
                    throw new InvalidOperationException(
                        ConfigManager.AggregatedErrorMessage);
                }

                return pluginInfo;
            }

            /// <summary>
            /// Загружает плагин.
            /// <remarks>
            /// При загрузке плагина будет проинициализвана ссылка на плагин, но не будет
            /// добавлена в список загруженных плагинов. Списки загруженных плагинов и
            /// зарегистрированных плагинов различаются, так как не так важно, что
            /// список зарегистрированных плагинов может содержать ряд плагинов которые
            /// не могут быть загружены, например, из за нарушения доступа.
            /// </remarks>
            /// </summary>
            /// <param name="pluginInfo">Плагин, который необходимо загрузить.</param>
            /// <returns>Проиницализованная ссылка на загружаемый плагин.</returns>
            /// <exception cref="System.ArgumentException"/>
            protected TPlugin LoadPlugin(TPluginInfo pluginInfo)
            {
                // Checked again here because LoadPlugin can also be called by derived code
                // directly.
                if (string.IsNullOrEmpty(pluginInfo.AssemblyName))
                {
                    throw new ArgumentException("Не задан путь к сборке, реализующей плагин");
                }

                TPlugin plugin =null;
                try
                {
                    string assemblyFilePath = string.Empty;

                    //если путь не указан явно
                    //ищем плагин только в каталоге для плагинов продукта
                    if (!Path.IsPathRooted(pluginInfo.AssemblyName))
                    {
                        assemblyFilePath += PluginsDefaultDirectory;
                    }

                    // A relative name such as "Conv.dll" becomes PluginsDefaultDirectory +
                    // "Conv.dll"; a rooted name is used as it is.
                    assemblyFilePath += pluginInfo.AssemblyName;
                    var assembly = Assembly.LoadFrom(assemblyFilePath);

                    Type type;
                    if (string.IsNullOrEmpty(pluginInfo.ClassName))
                    {
                        // Single throws InvalidOperationException when no type, or more than one
                        // type, in the assembly is assignable to TPlugin; the first catch below
                        // turns that into the not-found exception.
                        type = assembly.GetTypes().Single(item =>
                            typeof(TPlugin).IsAssignableFrom(item));
                    }
                    else
                    {
                        // Here the FullName match is exact and case-sensitive, unlike the
                        // case-insensitive registry lookup in CheckPluginExists.
                        type = assembly.GetTypes().Single(item =>
                            item.FullName == pluginInfo.ClassName && typeof(TPlugin).IsAssignableFrom(item));
                    }

                    // A missing parameterless constructor throws from CreateInstance and is
                    // wrapped by the general catch below.
                    plugin = Activator.CreateInstance(type) as TPlugin;
                    if (plugin == null)
                    {
                        throw new InvalidOperationException(
                            "Не удалось создать объект типа [" + type.FullName + "].");
                    }

                    // Initialize runs only when the plugin implements IDSSPlugin and Parameters is
                    // not null; otherwise the instance is returned uninitialized.
                    var initializablePlugin = plugin as IDSSPlugin;
                    if (initializablePlugin != null && pluginInfo.Parameters != null)
                    {
                        initializablePlugin.Initialize(pluginInfo.Parameters);
                    }
                }
                catch (InvalidOperationException ioe)
                {
                    // Every InvalidOperationException raised in the try is reported here,
                    // including one thrown above or one thrown by Initialize.
                    throw new DssDocumentConverterFileNotFoundException(
                        "Не найден класс " + pluginInfo.ClassName +
                        ", реализующий интерфейс IDSSPlugin, или найдено более одного класса, " +
                        "реализующего интерфейс ISVSCertificateVerifier, в сборке " +
                        pluginInfo.AssemblyName, ioe);
                }
                catch (Exception e)
                {
                    // Any other failure, such as a missing file in LoadFrom, is rethrown with its
                    // original message and kept as the inner exception.
                    throw new DssDocumentConverterAssemblyLoadingException(e.Message, e);
                }
                // The instance is returned but not added to LoadedPlugins.
                return plugin;
            }

        /// <summary>
        /// Returns true with the first entry whose ClassName and AssemblyName file name equal the
        /// given values, ignoring case; returns false with pluginInfo set to null when none match.
        /// </summary>
        private static bool CheckPluginExists(IEnumerable<TPluginInfo> pluginInfos, string className, string assembly, out TPluginInfo pluginInfo)
            {
                pluginInfo = null;

                // The query is lazy, so the foreach below stops evaluating at the first match.
                var result = pluginInfos
                    .Select(pi => new { pi, existingAssmName = Path.GetFileName(pi.AssemblyName)})
                    .Where(a => a.pi.ClassName.Equals(className, StringComparison.InvariantCultureIgnoreCase)
                        && a.existingAssmName.Equals(assembly, StringComparison.InvariantCultureIgnoreCase))
                    .Select(a => a.pi);

                foreach (var existsPluginInfo in result)
                {
                    pluginInfo = existsPluginInfo;
                    return true;
                }

                return false;
            }

            public virtual void UnregisterPlugin(TPluginInfo pluginInfo)
            {
                // Both names are required because the registry match uses both of them.
                if (string.IsNullOrEmpty(pluginInfo.ClassName))
                {
                    throw new DssDocumentConverterInvalidArgumentsException("Не задано имя класса.");
                }

                if (string.IsNullOrEmpty(pluginInfo.AssemblyName))
                {
                    throw new DssDocumentConverterInvalidArgumentsException(
                        "Не задан путь до файла сборки плагина.");
                }


                // Reloaded so that the lookup and the removal act on the stored configuration.
                if (!ConfigManager.LoadConfiguration())
                {
                    throw new ConfigurationManagerException(
                        ConfigManager.AggregatedErrorMessage,
                        "Ошибка загрузки и чтения конфигурации.");
                }

                var lPluginInfos = ConfigManager.PluginInfos;
                // As in RegisterPlugin, only the file name of the assembly path takes part in the
                // match.
                var assembly = Path.GetFileName(pluginInfo.AssemblyName);

                TPluginInfo existsPluginInfo;
                var isFound = CheckPluginExists(lPluginInfos, pluginInfo.ClassName, assembly, out existsPluginInfo);
                if (!isFound)
                {
                    throw new DssDocumentConverterInvalidOperationException(
                        "Плагин [класс:" + pluginInfo.ClassName + ", сборка:" + assembly + "] не зарегистрирован");
                }

                // Removes the entry found above, not the caller's object, so differences in case
                // or directory do not stop the removal.
                if (!ConfigManager.PluginInfos.Remove(existsPluginInfo))
                {
                    throw new DssDocumentConverterInvalidOperationException(
                        "Не удалось удалить плагин [класс:" + existsPluginInfo.ClassName +
                        ", сборка:" + existsPluginInfo.AssemblyName);
                }

                // LoadedPlugins is left untouched when the save fails, because this throws first.
                if (!ConfigManager.SaveConfiguration())
                {
                    throw new InvalidOperationException(
                        "Не удалось сохранить конфигурацияю плагинов." +
                        ConfigManager.AggregatedErrorMessage);
                }

                // Matches by exact FullName against the caller's ClassName; SingleOrDefault throws
                // InvalidOperationException if two loaded instances share that class.
                var plugin = LoadedPlugins.SingleOrDefault(item =>
                {
                    string name = item.GetType().FullName;
                    return !string.IsNullOrEmpty(name) && name.Equals(pluginInfo.ClassName);
                });
                // A class that was never loaded leaves LoadedPlugins unchanged; the configuration
                // entry has already been removed.
                if (plugin != null)
                {
                    LoadedPlugins.Remove(plugin);
                }
            }
        }
}
