using System.Management.Automation;

using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.Common.Utils.Configuration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Properties
{
    /// <summary>
    /// Базовый командлет для установки параметров в реестре.
    /// </summary>
    [AdministratorPermission]
    public class SetRegistryPropertiesBaseCmd : PSCmdletBase
    {
        /// <summary>
        ///Тип конфигурации используемого обработчика объекта конвейера.
        /// </summary>
        protected override PsConfigurationType ConfigurationType
        {
            get
            {
                return PsConfigurationType.Properties;

            }
        }

        /// <summary>
        /// Получает или устанавливает строку подключения к базе данных.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, HelpMessage = "Строка соединения с базе данных")]
        [ValidateNotNullOrEmpty]
        public string DBConnection
        {
            get;
            set;
        }

        protected override bool AnonymusServiceContainer
        {
            get { return true; }
        }

        /// <summary>
        /// Обработка объекта конвейера.
        /// </summary>
        protected override void ProcessRecordOverride()
        {
            DatabaseRegistryManager registryManager = this.GetManager<DatabaseRegistryManager>(null);

            // The manager is initialized before the new value is assigned, and Save is the step
            // that stores it.
            registryManager.Init(this.DisplayName);

            registryManager.ConnectionString = DBConnection;
            registryManager.Save();
        }
    }
}
