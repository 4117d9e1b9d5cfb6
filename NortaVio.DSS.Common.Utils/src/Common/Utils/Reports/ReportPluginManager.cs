using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NortaVio.DSS.Common.AnalyticsService.Reports;
using NortaVio.DSS.Common.Plugins;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Converters;
using NortaVio.DSS.Common.Utils.Logging;

namespace NortaVio.DSS.Common.Utils.Reports
{
    /// <summary>
    /// Менеджер плагинов создания отчетности.
    /// </summary>
    public class ReportPluginManager : ConverterPluginManager
    {
        /// <summary>
        /// Конструктор менеджера плагинов создания отчетности.
        /// </summary>
        /// <param name="applicationType">Тип сервиса, для которого загружаются плагины.</param>
        /// <param name="configProvider">Провайдер конфигурации.</param>
        /// <param name="logger">Логгер для записи сообщений при загрузке плагинов.</param>
        public ReportPluginManager(
            MsiManager.ProductType applicationType,
            IConfigurationProvider configProvider,
            IConverterPluginLogger logger)
            : base(applicationType, configProvider, logger)
        {
            // Plugins load during construction, so a configuration error surfaces as an exception
            // from the constructor.
            LoadPlugins();
        }

        #region Properties

        /// <summary>
        /// Получает политику сохранения данных плагинов создания отчетности, подлежащих сохранению в БД.
        /// </summary>
        /// <returns>Политика сохранения данных плагинов создания отчетности, подлежащих сохранению в БД.</returns>
        public Dictionary<string, ReportPluginDescription> GetReportPluginPolicy()
        {
            Dictionary<string, ReportPluginDescription> result = new Dictionary<string, ReportPluginDescription>();
            // Only the first converter per extension is checked; extensions whose first plugin is
            // not a report plugin are left out of the policy.
            foreach (KeyValuePair<string, List<IDSSDocumentConverter>> pair in loadedPluginsDict)
            {
                string extension = pair.Key;
                // Throws if an extension has an empty converter list, because First requires at
                // least one element.
                IReportPlugin plugin = pair.Value.First() as IReportPlugin;
                if (plugin != null)
                    result.Add(extension, plugin.GetDescription());
            }
            return result;
        }

        /// <summary>
        /// Возвращает плагин создания отчетности по типу объекта для регистрации сеанса.
        /// </summary>
        /// <param name="type">Тип объекта-расширения документа.</param>
        public IReportPlugin this[string type]
        {
            get
            {
                // Unknown types and plugins that are not report plugins both give null rather than
                // an exception.
                if (!loadedPluginsDict.ContainsKey(type))
                    return null;
                return loadedPluginsDict[type].First() as IReportPlugin;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Unlike the indexer, this throws for an unknown type or a non-report plugin.
        /// </summary>
        public string GetHtmlBody(string pluginType)
        {
            if (!loadedPluginsDict.ContainsKey(pluginType))
                throw new InvalidOperationException("Неизвестный тип плагина создания отчетности.");
            IReportPlugin reportPlugin = loadedPluginsDict[pluginType].First() as IReportPlugin;
            if (reportPlugin == null)
                throw new InvalidOperationException("Запрошенный плагин не является плагином создания отчетности.");
            return reportPlugin.GetHtmlBody();
        }

        #endregion

        #region Plugin management

        /// <summary>
        /// Метод создает список плагинов, которые будут использоваться нодом,
        /// производит их настройку.
        /// </summary>
        private void LoadPlugins()
        {
            // Configuration must load successfully before any plugin is created; the aggregated
            // error text is passed into the exception.
            if (!configManager.LoadConfiguration())
                throw new ConfigurationManagerException(
                    configManager.AggregatedErrorMessage,
                    "Ошибка загрузки и чтения конфигурации.");

            // Built under syncRoot so concurrent readers never see a half-filled dictionary.
            lock (syncRoot)
            {
                foreach (DssDocumentType docType in DocumentTypes)
                {
                    List<IDSSDocumentConverter> converters = new List<IDSSDocumentConverter>();

                    foreach (DssConverter converter in docType.Converters)
                    {
                        Hashtable parameters = new Hashtable();
                        if (converter.Parameters != null)
                        {
                            // скопируем все параметры конвертера
                            foreach (KeyValuePair<string, string> pair in converter.Parameters)
                            {
                                // Hashtable.Add throws on a duplicate key, so a converter
                                // parameter named "ext" collides with the extension added below.
                                parameters.Add(pair.Key, pair.Value);
                            }
                        }
                        // проставим расширение
                        parameters.Add("ext", docType.Extension);

                        // создадим обработчик с утилизацией конфигурации
                        IDSSDocumentConverter plugin = LoadPlugin(
                            converter.AssemblyName,
                            converter.ClassName,
                            parameters);
                        converters.Add(plugin);
                    }

                    // When two document types share an extension only the first one's converters
                    // are kept, yet plugins for the later one are still created.
                    if (!loadedPluginsDict.ContainsKey(docType.Extension))
                        loadedPluginsDict.Add(docType.Extension, converters);
                }
            }
        }

        #endregion
    }
}
