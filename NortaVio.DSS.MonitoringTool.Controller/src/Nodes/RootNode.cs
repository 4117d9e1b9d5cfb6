/*
 * Acts as the root of the snap-in's scope tree: it offers four service-control actions and owns
 * the configuration that the child nodes edit. LoadConfig must run first. It reads the application
 * settings, copies the licence, mode and file path into properties, and then loads the mode
 * configuration file. When that load fails because of an outdated format, it retries through
 * UpdateConfiguration, then rebuilds the three children. Children reach each other through the
 * lookup properties and call WriteConfig after edits, which copies the ready tests and the
 * containers back into the manager and saves.
 */
using System;
using System.Linq;

using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Controller.Actions;
using NortaVio.DSS.MonitoringTool.Tester.Enums;

using Microsoft.ManagementConsole;

namespace NortaVio.DSS.MonitoringTool.Controller.Nodes
{
    /// <summary>
    /// Корневой узел консоли, вставляемой оснастки
    /// </summary>
    internal class RootNode : ScopeNode
    {
        /// <summary>
        /// Manager of the mode configuration file, replaced on every LoadConfigFromFile and handed
        /// to ConfigurationNode, so both work on one instance; WriteConfig requires LoadConfig to
        /// have run first.
        /// </summary>
        private MonitoringToolConfigurationManager manager;
        /// <summary>
        /// Application settings manager created in LoadConfig; it decides which file is loaded and
        /// is saved before that file on every write.
        /// </summary>
        private MonitoringToolAppConfigManager appConfigManager;

        /// <summary>
        /// IsMinimumMode, CofigFilePath and LicenceType are filled in LoadConfig before the
        /// children are built, because TestListNode reads the mode and licence while adding tests.
        /// </summary>
        public bool IsMinimumMode { get; private set; }

        public string CofigFilePath { get; private set; }

        public LicenceTestType LicenceType { get; private set; }

        /// <summary>
        /// The three lookup properties search the children on each access and throw
        /// InvalidOperationException while the child is absent, for example before LoadConfig or
        /// right after LoadConfigFromFile clears the list.
        /// </summary>
        public TestContainerListNode TestContainerListNode => this.FindChildByType<TestContainerListNode>();

        public TestListNode TestListNode => this.FindChildByType<TestListNode>();

        public ConfigurationNode ConfigurationNode => this.FindChildByType<ConfigurationNode>();

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public RootNode()
        {
            // Инициализация заголовка панели действий
            var actionGroup = new ActionGroup("Все задачи", "tasksDesc");

            // The tag string of each action is what OnAction switches on, so each tag here must
            // match its case label exactly.
            actionGroup.Items.Add(new Microsoft.ManagementConsole.Action(
                    "Запустить службу",
                    "Запустить службу мониторинга DSS",
                    0,
                    "StartService"));

            actionGroup.Items.Add(new Microsoft.ManagementConsole.Action(
                    "Остановить службу",
                    "Остановить службу мониторинга DSS",
                    0,
                    "StopService"));

            actionGroup.Items.Add(new Microsoft.ManagementConsole.Action(
                    "Перезапустить службу",
                    "Перезапустить службу мониторинга DSS",
                    0,
                    "RestartService"));

            actionGroup.Items.Add(new Microsoft.ManagementConsole.Action(
                    "Перечитать конфигурацию",
                    "Перечитать конфигурацию службы мониторинга DSS",
                    0,
                    "ReloadConfig"));

            this.ActionsPaneItems.Clear();
            this.ActionsPaneItems.Add(actionGroup);
        }

        /// <summary>
        /// Реакция на действие
        /// </summary>
        /// <param name="action">Текущее действие</param>
        /// <param name="status"></param>
        protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
        {
            switch ((string)action.Tag)
            {
                case "StartService":
                    // Each case builds a HealthMonotorServiceActions with the matching operation
                    // and the console process's main window handle and runs it at once; only the
                    // operation differs between the four cases.
                    var serviceStartAction = new HealthMonotorServiceActions(HealthMonotorServiceActions.Action.Start, System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
                    serviceStartAction.Run();
                    break;
                case "StopService":
                    var serviceStopAction = new HealthMonotorServiceActions(HealthMonotorServiceActions.Action.Stop, System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
                    serviceStopAction.Run();
                    break;
                case "RestartService":
                    var serviceRestartAction = new HealthMonotorServiceActions(HealthMonotorServiceActions.Action.Restart, System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
                    serviceRestartAction.Run();
                    break;
                case "ReloadConfig":
                    var serviceReloadConfigAction = new HealthMonotorServiceActions(HealthMonotorServiceActions.Action.ReloadConfig, System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
                    serviceReloadConfigAction.Run();
                    break;
                default:
                    // Tags not added by this node go to the base class.
                    base.OnAction(action, status);
                    break;
            }
        }

        /// <summary>
        /// Поиск дочерних узлов по типу
        /// </summary>
        /// <typeparam name="T">Тип искомой вершины</typeparam>
        /// <returns>Вершину искомого типа, если такая есть в детях</returns>
        private T FindChildByType<T>()
            where T : ScopeNode
        {
            foreach (ScopeNode child in this.Children)
            {
                if (child is T)
                {
                    return child as T;
                }
            }

            // Reached when no child has type T; with several such children only the first is ever
            // returned.
            throw new InvalidOperationException("Среди дочерних узлов не найден узел с типом [" + typeof(T).FullName + "]");
        }

        /// <summary>
        /// Загрузить конфигурацию из файла
        /// </summary>
        /// <param name="filePath">Путь к файлу конфигураци</param>
        private void LoadConfigFromFile(string filePath)
        {
            // A reload rebuilds every child from scratch, so the lookup properties throw until the
            // children are added below.
            this.Children.Clear();

            this.manager = new MonitoringToolConfigurationManager(filePath, false);

            // On failure only the first recorded error is examined: none gives a generic
            // exception, a ConfigurationManagerException wrapping an InvalidOperationException
            // leads to an upgrade attempt, and any other error is rethrown.
            if (!this.manager.LoadConfiguration())
            {
                var exception = this.manager.Errors.FirstOrDefault();

                if (exception == null)
                {
                    throw new Exception("Неизвестная ошибка при чтении конфигурации");
                }

                if (exception is NortaVio.DSS.Common.Utils.Configuration.ConfigurationManagerException)
                {
                    // Treated as a file in an outdated format: if UpdateConfiguration fails, its
                    // first error, or a generic exception when none is recorded, is thrown; if it
                    // succeeds, the children are built from the updated configuration.
                    if (exception.InnerException is InvalidOperationException)
                    {
                        // Если конфигурация установлена в устаревшем формате,
                        // пытаемся обновить её до актуального формата
                        if (!this.manager.UpdateConfiguration())
                        {
                            var ex = this.manager.Errors.FirstOrDefault();

                            if (ex != null)
                            {
                                throw ex;
                            }
                            else
                            {
                                throw new Exception("Неизвестная ошибка при обновлении конфигурации");
                            }
                        }
                    }
                    else
                    {
                        throw exception;
                    }
                }
                else
                {
                    throw exception;
                }
            }

            // ConfigurationNode shares this manager and the settings manager with the root.
            this.Children.Add(new TestContainerListNode());
            this.Children.Add(new TestListNode());
            this.Children.Add(new ConfigurationNode(this.manager, this.appConfigManager));

            var testListNode = this.TestListNode;
            // Tests are added before containers, so the test list is filled when containers are
            // loaded; a test that fails to load is reported by TestListNode in a message box and
            // skipped rather than thrown.
            foreach (var testConfiguration in this.manager.TestsConfigurations)
            {
                testListNode.AddTest(testConfiguration);
            }

            var testContainerListNode = this.TestContainerListNode;
            foreach (var containerConfiguration in manager.TestContainerConfigurations)
            {
                testContainerListNode.AddContainer(containerConfiguration);
            }
        }

        /// <summary>
        /// Записать конфигурацию в файл
        /// </summary>
        private void WriteConfigToFile()
        {
            // The application settings are saved first, so they are kept even if saving the file
            // fails below.
            this.appConfigManager.SaveConfiguration();

            // The manager's lists are replaced with what the children hold now; tests not marked
            // ready are left out and so never reach the file.
            this.manager.TestsConfigurations.Clear();
            foreach (var testConfiguration in this.TestListNode.GetReadyTestCollection())
            {
                this.manager.TestsConfigurations.Add(testConfiguration);
            }

            this.manager.TestContainerConfigurations.Clear();
            foreach (var testContainerConfiguration in this.TestContainerListNode.GetContainerCollection())
            {
                this.manager.TestContainerConfigurations.Add(testContainerConfiguration);
            }

            if (!this.manager.SaveConfiguration())
            {
               // Every recorded error goes into one message, one per line.
               throw new Exception("Не удалось сохранить конфигурацию: \r\n" + string.Join("\r\n", this.manager.Errors));
            }
        }

        public void WriteConfig()
        {
            this.WriteConfigToFile();
        }

        public void LoadConfig()
        {
            // A new settings manager is made on each call, so every load rereads the settings.
            this.appConfigManager = new MonitoringToolAppConfigManager();
            this.appConfigManager.Initialize();

            this.LicenceType = this.appConfigManager.Licence;
            this.IsMinimumMode = this.appConfigManager.ConfigMonitoringMode == MonitoringMode.Min;
            this.CofigFilePath = this.appConfigManager.ModeConfigFilePath;

            // Must follow the property assignments above, since child nodes read them while being
            // built.
            this.LoadConfigFromFile(this.appConfigManager.ModeConfigFilePath);
        }
    }

}
