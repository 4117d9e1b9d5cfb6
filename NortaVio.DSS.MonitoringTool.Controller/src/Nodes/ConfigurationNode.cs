using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Controller.Controls;
using NortaVio.DSS.MonitoringTool.Controller.Views;
using Microsoft.ManagementConsole;

namespace NortaVio.DSS.MonitoringTool.Controller.Nodes
{   /// <summary>
    /// Класс, представляющий в MMC-интерфейсе конфигурацию Монитора
    /// </summary>
    class ConfigurationNode : ScopeNode
    {
        /// <summary>
        /// Менеджер конфигурации
        /// </summary>
        private MonitoringToolConfigurationManager manager;

        /// <summary>
        /// Менеджер конфигурации приложения
        /// </summary>
        private MonitoringToolAppConfigManager appConfigManager;
        
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="manager">Менеджер конфигурации</param>
        public ConfigurationNode(MonitoringToolConfigurationManager manager, MonitoringToolAppConfigManager appConfigManager)
            : base(true)
        {
            // Nodes built from an existing configuration take the "not new" image, index 5.
            Initialize(manager, appConfigManager,false);
        }

        /// <summary>
        /// Метод получения менеджера конфигурации
        /// </summary>
        /// <returns>Возвращает менеджер конфигурации</returns>
        public MonitoringToolConfigurationManager GetManager()
        {
            return this.manager;
        }

        /// <summary>
        /// Получить менеджер конфигурации приложения.
        /// </summary>
        /// <returns></returns>
        public MonitoringToolAppConfigManager GetAppConfigManager()
        {
            return this.appConfigManager;
        }

        /// <summary>
        /// Saving goes through the root node, so SnapIn.RootNode must be a RootNode here.
        /// </summary>
        public void SaveConfiguration()
        {
            ((RootNode)SnapIn.RootNode).WriteConfig();
        }
        #region Private methods

        /// <summary>
        /// Image indices follow the order in MonitoringSnapIn: 4 gear_error, 5 gear_ok, 9
        /// hourglass.
        /// </summary>
        protected void Initialize(MonitoringToolConfigurationManager manager,MonitoringToolAppConfigManager appConfigManager,bool isNew=true)
        {
            // Set the scope node's display name.
            this.DisplayName = "Конфигурация тестирования";
            this.manager = manager;
            this.appConfigManager = appConfigManager;
            // Set the scope node's image.
            
            // If this is a new node, set the image to 4 and SelectedImageIndex to 9.
            if (isNew)
            {
                this.ImageIndex = 4;
                this.SelectedImageIndex = 9;
            }
            //If this is not a new node, set the image to 5 and SelectedImageIndex to 9.
            else
            {
                this.ImageIndex = 5;
                this.SelectedImageIndex = 9;            
            }
            // No standard verbs, so this node cannot be renamed or deleted from the console.
            this.EnabledStandardVerbs = StandardVerbs.None;
            
            // Create a ViewDescription and add it to the collection of ViewDescriptions.

            // Create a FormViewDescription.
            FormViewDescription fViewDescription = new FormViewDescription();
            fViewDescription.ViewType = typeof(MtFormView);
            fViewDescription.DisplayName = "Users (FormView)";
            // The control is loaded through MtFormView, so ConfigurationControl must implement
            // ILoadable.
            fViewDescription.ControlType = typeof(ConfigurationControl);
            this.ViewDescriptions.Add(fViewDescription);
            this.ViewDescriptions.DefaultIndex = 0;
            
        }
        #endregion
    }
}
