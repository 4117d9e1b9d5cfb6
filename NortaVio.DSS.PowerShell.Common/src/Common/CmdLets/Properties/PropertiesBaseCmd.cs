/*
 * Loads settings of type TProperties through an instance configuration manager, lets a derived
 * class change them, saves them and writes them to the pipeline. BeginProcessingOverride fetches
 * the manager, selected by ServiceConfigurationName, and rejects it unless it implements
 * IPropertyConfigurationProvider<TProperties>. The later as-casts rely on that check and would
 * otherwise yield null. For each record, the settings are read, passed to ApplyChanges, assigned
 * back, saved, and then written.
 */
using System.Management.Automation;

using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.PowerShell.Common.Interfaces;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Properties
{
    /// <summary>
    /// Базовый командлет для получения/установки параметров.
    /// </summary>
    public class PropertiesBaseCmd<TProperties> : PSCmdletBase
    where TProperties : PropertiesBase, new()
    {
        #region Fields

        /// <summary>
        /// Set once in BeginProcessingOverride and then read by ConfigurationManager, Properties
        /// and ProcessRecordOverride. It is null until that method has run.
        /// </summary>
        internal IInstanceConfigurationManager cfgMgr;

        #endregion

        #region Properties

        /// <summary>
        /// Тип конфигурации используемого обработчика объекта конвейера.
        /// </summary>
        protected override PsConfigurationType ConfigurationType
        {
            get
            {
                return PsConfigurationType.Properties;

            }
        }

        /// <summary>
        /// Файл конфигурации используемого обработчика объекта конвейера.
        /// </summary>
        protected IInstanceConfigurationManager ConfigurationManager
        {
            get { return this.cfgMgr; }
        }

        /// <summary>
        /// Настройки сервиса.
        /// </summary>
        protected TProperties Properties
        {
            // Before BeginProcessingOverride has run, cfgMgr is null and this getter throws
            // NullReferenceException.
            get { return (cfgMgr as IPropertyConfigurationProvider<TProperties>).Properties; }
        }

        /// <summary>
        /// Имя создаваемого сервиса.
        /// </summary>
        protected virtual string ServiceConfigurationName
        {
            // Null is passed to GetManager as the name. Derived classes override this to select a
            // named service configuration.
            get { return null; }
        }

        #endregion

        /// <summary>
        /// Предварительная обработка объекта конвейера.
        /// </summary>
        protected override void BeginProcessingOverride()
        {
            // Both checks run once per invocation, before any record is processed, so a wrong
            // manager stops the cmdlet before anything is changed.
            this.cfgMgr = this.GetManager<IInstanceConfigurationManager>(this.ServiceConfigurationName);
            if (this.cfgMgr == null)
            {
                throw new CustomFatalException(
                    "Сервис контейнер не содержит объект типа " +
                    typeof(IInstanceConfigurationManager).Name +
                    ".");
            }
            if (!(cfgMgr is IPropertyConfigurationProvider<TProperties>))
            {
                throw new CustomFatalException(
                    string.Format("Менеджер конфигурации {0} не реализует интерфейс ", cfgMgr.GetType()) +
                    typeof(IPropertyConfigurationProvider<TProperties>).Name +
                    ".");
            }
        }

        /// <summary>
        /// Обработка объекта конвейера.
        /// </summary>
        protected override void ProcessRecordOverride()
        {
            // The read, ApplyChanges and assignment back happen in this order. Assigning back
            // means the provider receives the changed object even if its getter returned a
            // separate instance.
            TProperties cfg = (cfgMgr as IPropertyConfigurationProvider<TProperties>).Properties;

            this.ApplyChanges(cfg);
            (cfgMgr as IPropertyConfigurationProvider<TProperties>).Properties = cfg;
            // When saving fails, the exception carries the manager's aggregated error text, and
            // nothing is written to the pipeline.
            if (!cfgMgr.SaveConfiguration())
            {
                throw new ConfigurationManagerException(
                    cfgMgr.AggregatedErrorMessage,
                    "Ошибка сохранения конфигурации.");
            }

            // The object written is the changed settings that were just saved.
            WriteObject(cfg);
        }

        /// <summary>
        /// Преобразует объект конвейера.
        /// </summary>
        /// <param name="cfg">Настройки сервиса для применения изменений.</param>
        protected virtual void ApplyChanges(TProperties cfg)
        {

        }
    }

}
