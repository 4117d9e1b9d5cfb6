using System.Management.Automation;

using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.Common.Utils.Configuration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Properties
{
    /// <summary>
    /// Базовый командлет для получения параметров из реестра.
    /// </summary>
    public class GetRegistryPropertiesBaseCmd : PSCmdletBase
    {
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
        /// Both registry commands use an anonymous service container.
        /// </summary>
        protected override bool AnonymusServiceContainer
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Обработка объекта конвейера.
        /// </summary>
        protected override void ProcessRecordOverride()
        {
            DatabaseRegistryManager registryManager = this.GetManager<DatabaseRegistryManager>(null);

            // Init must run before ConnectionString is read; it takes this command's DisplayName.
            registryManager.Init(this.DisplayName);

            WriteObject(registryManager.ConnectionString);
        }
    }
}
