/*
 * A base cmdlet for tracing settings, with two separate paths. On the pipeline path,
 * BeginProcessingOverride gets an instance configuration manager and requires
 * ITracingConfigurationProvider. Each record's TracingConfiguration then goes through
 * ApplyChanges, is saved and is written out. SetTraceState instead edits the installed component's
 * web.config. It maps the registry application type to an installer product type and opens that
 * install's web.config. It then sets the message logging limits and flags and the switch values of
 * two trace sources, and saves. Failures in SetTraceState are reported only as warnings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Management.Automation;
using System.Reflection;
using System.ServiceModel.Configuration;

using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.RegistryManagers;

using ProductType = NortaVio.DSS.Common.Utils.MsiManager.ProductType;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Tracing
{
    /// <summary>
    /// Базовый командлет для задания параметров трассировки.
    /// </summary>
    public class TracingBaseCmd : PSCmdletBase
    {
        #region Fields
        /// <summary>
        /// Set in BeginProcessingOverride and used by ProcessRecordOverride.
        /// </summary>
        internal IInstanceConfigurationManager cfgMgr;
        internal TracingConfiguration targetObject;

        /// <summary>
        /// Maps each application type to the installer product whose install directory holds the
        /// web.config. ValidPath and ValidPathAdmin share ValidPath_WS, and Undefined maps to
        /// AdsAdminNS. A type absent from this map makes SetTraceState warn and return.
        /// </summary>
        readonly Dictionary<DssApplicationType, ProductType> mapAppTypeToPoductType = new Dictionary<DssApplicationType, ProductType>()
        {
            { DssApplicationType.AdsWS, ProductType.AdsWS},
            { DssApplicationType.AdsAdminWS,ProductType.AdsAdminWS},
            { DssApplicationType.CAdES,ProductType.CAdES_WS},
            { DssApplicationType.SigServ,ProductType.SigServ_WS},
            { DssApplicationType.TspWS,ProductType.TspWS},
            { DssApplicationType.ValidPath,ProductType.ValidPath_WS},
            { DssApplicationType.ValidPathAdmin,ProductType.ValidPath_WS},
            { DssApplicationType.AdsNS,ProductType.AdsNS},
            { DssApplicationType.AdsAdminNS,ProductType.AdsAdminNS},
            { DssApplicationType.Undefined,ProductType.AdsAdminNS},
            { DssApplicationType.OCSPResponseService,ProductType.OcspHttpService}
        };
        #endregion

        #region Properties
        /// <summary>
        /// Тип конфигурации используемого обработчика объекта конвейера.
        /// </summary>
        protected override PsConfigurationType ConfigurationType
        {
            get
            {
                return PsConfigurationType.Tracing;
            }
        }

        /// <summary>
        /// Имя создаваемого сервиса.
        /// </summary>
        protected virtual string ServiceName
        {
            // Null selects the manager without a name. Derived classes override this to pick a
            // service.
            get { return null; }
        }

        #endregion

        /// <summary>
        /// Предаврительная обработка объектов конвейера.
        /// </summary>
        protected override void BeginProcessingOverride()
        {
            // The cast in ProcessRecordOverride depends on this check having passed.
            cfgMgr = this.GetManager<IInstanceConfigurationManager>(this.ServiceName);
            if (cfgMgr == null)
            {
                throw new CustomFatalException(
                    "Сервис контейнер не содержит объект типа " +
                    typeof(IInstanceConfigurationManager).Name +
                    ".");
            }

            if (cfgMgr is ITracingConfigurationProvider == false)
            {
                throw new CustomFatalException(
                    string.Format("Менеджер конфигурации {0} не реализует интерфейс ", cfgMgr.GetType()) +
                    typeof(ITracingConfigurationProvider).Name +
                    ".");
            }
        }

        /// <summary>
        /// Обработка объекта конвейера.
        /// </summary>
        protected override void ProcessRecordOverride()
        {
            // Unlike the properties base cmdlet, the configuration is not assigned back. Changes
            // made by ApplyChanges reach the file only through the object this getter returned.
            var tracingConfiguration = (cfgMgr as ITracingConfigurationProvider).TracingConfiguration;

            this.ApplyChanges(tracingConfiguration);

            // On a failed save, nothing is written to the pipeline.
            if (!cfgMgr.SaveConfiguration())
            {
                throw new ConfigurationManagerException(
                    cfgMgr.AggregatedErrorMessage,
                    "Ошибка сохранения конфигурации.");
            }
            WriteObject(tracingConfiguration);
        }

        /// <summary>
        /// Преобразует объект конвейера.
        /// </summary>
        /// <param name="cfg">Конфигурация трассировки для применения изменений.</param>
        protected virtual void ApplyChanges(TracingConfiguration cfg)
        {
        }

        /// <summary>
        /// Учстанавливает состояние трассировки в конфигурационном файле компонентов.
        /// </summary>
        /// <param name="isEnabled">Включить трассировку или отключить.</param>
        protected void SetTraceState(bool isEnabled)
        {
            // The whole edit sits in one try block. Any exception, including one from
            // FindSourceElement, ends in warnings rather than a terminating error.
            try
            {
                DssApplicationType appType = this.GetManager<DssRegistryManager>(null).ApplicationType;

                ProductType productType;
                if (!mapAppTypeToPoductType.TryGetValue(appType, out productType))
                {
                    WriteWarning(string.Format("Не удалось определить тип продукта для приложения {0}", appType));
                    WriteWarning("Измените настройки трассировки вручную.");
                    return;
                }

                // Example: for SigServ, the path is the SigServ_WS install directory, then a
                // SigServ folder, then web.config.
                MsiManager msiMgr = new MsiManager(productType);

                var file = new ExeConfigurationFileMap();
                file.ExeConfigFilename = Path.Combine(msiMgr.InstallDirectory, appType.ToString(), "web.config");
                Configuration serverConfig = ConfigurationManager.OpenMappedExeConfiguration(file, ConfigurationUserLevel.None);

                ServiceModelSectionGroup serviceModel = (ServiceModelSectionGroup)serverConfig.GetSectionGroup("system.serviceModel");

                // Both limits are 1000000 when tracing is enabled and 1 when it is disabled.
                serviceModel.Diagnostic.MessageLogging.MaxSizeOfMessageToLog = isEnabled ? 1000000 : 1;
                serviceModel.Diagnostic.MessageLogging.MaxMessagesToLog = isEnabled ? 1000000 : 1;
                serviceModel.Diagnostic.MessageLogging.LogEntireMessage = isEnabled;
                serviceModel.Diagnostic.MessageLogging.LogMalformedMessages = isEnabled;
                serviceModel.Diagnostic.MessageLogging.LogMessagesAtServiceLevel = isEnabled;
                serviceModel.Diagnostic.MessageLogging.LogMessagesAtTransportLevel = isEnabled;

                // Sources is read by reflection from the section object returned here.
                var systemDiagSectionBase = serverConfig.Sections["system.diagnostics"];
                if (systemDiagSectionBase == null)
                {
                    WriteWarning("Не удалось получить секцию <system.diagnostics>");
                    WriteWarning("Измените настройки трассировки вручную.");
                    return;
                }

                var sources = systemDiagSectionBase.GetType().GetProperty("Sources", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public).GetValue(systemDiagSectionBase, null) as ConfigurationElementCollection;
                if (sources == null)
                {
                    WriteWarning("Не удалось получить секцию <system.diagnostics><Sources>");
                    WriteWarning("Измените настройки трассировки вручную.");
                    return;
                }

                var sourceElement = FindSourceElement(sources, "System.ServiceModel");
                if (sourceElement == null)
                {
                    WriteWarning("Не удалось получить секцию <Sources> с именем System.ServiceModel");
                    WriteWarning("Измените настройки трассировки вручную.");
                    return;
                }

                var sourceElementHelper = new SourceElementHelper(sourceElement);
                // This change is only in memory. If the second source is missing, the method
                // returns before Save, so neither source's change reaches the file.
                sourceElementHelper.SwitchValue = isEnabled ? "Verbose" : "Off";

                var sourceElementForMessageLogging = FindSourceElement(sources, "System.ServiceModel.MessageLogging");
                if (sourceElementForMessageLogging == null)
                {
                    WriteWarning("Не удалось получить секцию <Sources> с именем System.ServiceModel.MessageLogging");
                    WriteWarning("Измените настройки трассировки вручную.");
                    return;
                }

                var sourceElementHelperForMessageLogging = new SourceElementHelper(sourceElementForMessageLogging);
                sourceElementHelperForMessageLogging.SwitchValue = isEnabled ? "Verbose" : "Off";

                // A single Save writes the message logging settings and both switch values
                // together.
                serverConfig.Save();

            }
            catch (Exception ex)
            {
                WriteWarning("Не удалось изменить настройки трассировки в файле web.config.");
                WriteWarning("Ошибка: " + ex.Message);
                WriteWarning("Измените настройки трассировки вручную.");
            }
        }

        /// <summary>
        /// Compares names ordinally, so the match is case-sensitive, and returns the first matching
        /// element. A new helper is built per element. An element with an empty name makes the Name
        /// getter throw, which ends the search.
        /// </summary>
        private ConfigurationElement FindSourceElement(ConfigurationElementCollection sources, string sourceName)
        {
            foreach (ConfigurationElement element in sources)
            {
                if (string.CompareOrdinal(new SourceElementHelper(element).Name, sourceName) == 0)
                {
                    return element;
                }
            }
            return null;
        }
    }
}
