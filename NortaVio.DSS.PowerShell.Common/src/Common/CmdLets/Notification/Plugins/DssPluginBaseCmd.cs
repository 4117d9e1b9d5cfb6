/*
 * Resolves which notification plugin a cmdlet call targets and hands that plugin's id to the
 * derived class. The id comes either from a piped Plugin object or from the explicit PluginID
 * parameter. It is checked against the plugin descriptions of the notification manager factory,
 * and the Plugin object returned by ProcessPlugin is written to the pipeline. Because
 * ProcessRecordOverride is sealed, every derived cmdlet goes through the same resolution and
 * existence check. Derived classes can use GetPluginDTOById to build their return value from the
 * stored description.
 */
using System;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.PowerShell.Common.Objects;

using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.Common.Notification.Data;


namespace NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Plugins
{
    /// <summary>
    /// Базовый командлет для обработки данных плагина.
    /// </summary>
    public abstract class DssPluginBaseCmd : PSCmdletBase
    {
        #region Parameters
        /// <summary>
        /// Получает или устанавливает объект плагина из конвейера <see cref="NortaVio.DSS.PowerShell.Common.Objects.Plugin" />.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, HelpMessage = "Объект плагина из конвейера", ParameterSetName = "InputObjectParamSet")]
        [ValidateNotNull]
        public Plugin TargetObject { get; set; }

        /// <summary>
        /// Получает или устанавливает идентификатор плагина.
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Идентификатор плагина", ParameterSetName = "ObjectNameOrIdParamSet")]
        [ValidateRange(1, int.MaxValue)]
        public int PluginID { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Тип конфигурации используемого обработчика.
        /// </summary>
        protected override PsConfigurationType ConfigurationType
        {
            get
            {
                // Plugin cmdlets report Audit as their configuration type, unlike the Properties
                // and Tracing base cmdlets.
                return PsConfigurationType.Audit;
            }
        }
        #endregion

        /// <summary>
        /// Обработка объекта конвейера.
        /// </summary>
        protected override sealed void ProcessRecordOverride()
        {
            // The parameter set decides where the id comes from. After this switch, later code
            // reads only PluginID. The default branch is reached only if a derived class declares
            // another parameter set.
            switch (this.ParameterSetName)
            {
                case "ObjectNameOrIdParamSet":
                    break;
                case "InputObjectParamSet":
                    // Each piped record overwrites PluginID. For example, piping a plugin with ID
                    // 7 sets PluginID to 7 before the lookup below.
                    PluginID = TargetObject.ID;
                    break;
                default:
                    throw new InvalidOperationException("Набор параметров " + this.ParameterSetName + " не поддерживается. Укажите идентификатор пдагина или передайте объект плагина через конвейер.");
            }

            // If no description has this id, the ArgumentException is thrown before ProcessPlugin
            // is called. Derived implementations therefore receive only ids that matched at the
            // time of this check.
            if (!GetManager<NotificationManagerFactory>(null).PluginDescriptions.Any(x => x.ID == PluginID))
            {
                throw new ArgumentException(string.Format("Не найден плагин с идентификатором {0}", PluginID));
            }

            // Whatever ProcessPlugin returns, including null, is written as a single pipeline
            // object.
            WriteObject(ProcessPlugin(PluginID));
        }

        /// <summary>
        /// Производит необходимые действия с плагином и возвращает его DTO-объект.
        /// </summary>
        /// <param name="pluginId">Идентификатор плагина.</param>
        /// <returns>DTO-объект плагина.</returns>
        protected abstract Plugin ProcessPlugin(int pluginId);

        /// <summary>
        /// Возвращает DTO-объект плагина по его идентификатору.
        /// </summary>
        /// <param name="pluginId">Идентификатор плагина.</param>
        /// <returns>DTO-объект плагина.</returns>
        protected Plugin GetPluginDTOById(int pluginId)
        {
            // FirstOrDefault takes the first description whose ID matches, so a duplicate id
            // resolves to the earlier entry. It yields null when nothing matches.
            PluginDescription descr = this.GetManager<NotificationManagerFactory>(null).PluginDescriptions.FirstOrDefault(x => x.ID == pluginId);
            if (null == descr)
            {
                throw new ArgumentException(string.Format("Не найден плагин с идентификатором {0}.", pluginId));
            }
            // The nested TypeDescription is flattened into three top-level fields of the returned
            // object.
            return new Plugin
            {
                ID = descr.ID,
                Settings = descr.Settings,
                Type = descr.TypeDescription.Type,
                AssemblyName = descr.TypeDescription.AssemblyName,
                TypeName = descr.TypeDescription.TypeName
            };
        }
    }
}
