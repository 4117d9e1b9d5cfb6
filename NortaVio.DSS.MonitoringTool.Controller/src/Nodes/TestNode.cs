/*
 * Represents one test in the scope tree: it holds the test's configuration, shows it in a form
 * view whose control type is resolved from that configuration, and offers delete, copy and rename.
 * Each edit goes through the root to TestListNode, which keeps the name-keyed bookkeeping, and is
 * then saved with RootNode.WriteConfig. The node's DisplayName is its key in that bookkeeping, so
 * a rename updates the test list and the container list under the old name before the display name
 * changes.
 */
using System.Linq;

using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.MonitoringTool.Controller.Views;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;

using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;

using Dction = Microsoft.ManagementConsole.Action;

namespace NortaVio.DSS.MonitoringTool.Controller.Nodes
{
    /// <summary>
    /// Вершина с информацией об одикм конкретном тесте, Дочерний
    /// </summary>
    internal class TestNode : ScopeNode, ITestNode
    {
        /// <summary>
        /// Current settings of the test; its TestName follows the display name after a rename, and
        /// TestListNode collects it from each ready node when the configuration is written.
        /// </summary>
        public TestConfiguration TestProps;
        private readonly RootNode rootNode;

        /// <summary>
        /// Set to false by TestListNode when the current licence does not support the test.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// Конструктор изначальный
        /// </summary>
        public TestNode(Tester.Test.TestBase test, string name, bool paramsNotSet = true):
            base(true)
        {
            // Starts with just the type and name; paramsNotSet picks the icon, and TestListNode
            // passes false for tests that take no parameters.
            var props = new TestConfiguration();
            props.TestType = test.GetConfigurationTypeName();
            props.TestName = name;
            this.Initialize(props, paramsNotSet);
            this.rootNode = (RootNode)this.SnapIn.RootNode;
        }

        /// <summary>
        /// Конструктор по экземпляру con файла
        /// </summary>
        /// <param name="testConfiguration">Конфигурация теста, грузится из .con</param>
        public TestNode(TestConfiguration testConfiguration) :
            base(true)
        {
            // Loaded tests always get the icon used for tests whose parameters are set.
            this.Initialize(testConfiguration, false);
            this.rootNode = (RootNode)this.SnapIn.RootNode;
        }

        /// <summary>
        /// Перезапись данных узла
        /// </summary>
        /// <param name="testProps">Экземпляр интерфейса для работы с настроками тестов</param>
        public void LoadTestData(TestConfiguration testProps)
        {
            // Each settings change is written at once through the root.
            this.TestProps = testProps;
            this.rootNode.WriteConfig();
        }

        /// <summary>
        /// Получить данные из узла
        /// </summary>
        /// <returns>Данные</returns>
        public TestConfiguration GetTestData()
        {
            return this.TestProps;
        }

        /// <summary>
        /// Проверить имя на уже имеющиеся (не зависимо от регистра)
        /// </summary>
        /// <param name="name">Имя для проверки</param>
        /// <returns>True - если уже имеется</returns>
        public bool CheckName(string name)
        {
            // Compares without regard to case against every test name, this node's own name
            // included.
            if (this.rootNode.TestListNode.GetChildrenNames().Any(key => string.Equals(key, name, System.StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Сменить статус
        /// </summary>
        /// <param name="isReady">true - готово</param>
        public void ChangeReadyStatus(bool isReady)
        {
            this.rootNode.TestListNode.ChangeReadyTestProperty(this.DisplayName, isReady);
        }

        /// <summary>
        /// Получить имя теста из узла
        /// </summary>
        /// <returns>Имя</returns>
        public string GetName()
        {
            return DisplayName;
        }

        /// <summary>
        /// Событие, вызывающееся при взоздействии на элемент результата (ПКМ, два клика)
        /// </summary>
        /// <param name="action">Действие</param>
        /// <param name="status">Состояние</param>
        protected override void OnAction(Dction action, AsyncStatus status)
        {
            string actionTag = (string)action.Tag;
            switch (actionTag)
            {
                // Deletion goes ahead only when TestListNode reports no references; otherwise a
                // console message box explains why and nothing changes.
                case "DeleteTest":
                    {
                        // Если на тест нет ссылок - обработать удаление, если есть - даем сообщение
                        if (this.rootNode.TestListNode.CanDeleteTest(base.DisplayName))
                        {
                            this.rootNode.TestListNode.DeleteChildNode(this);
                            // Written after the node has left the list, so the deleted test drops
                            // out of the file.
                            this.rootNode.WriteConfig();
                        }
                        else
                        {
                            MessageBoxParameters mbp = new MessageBoxParameters
                            {
                                Text = "Невозможно удалить тест, так как на него присутствуют ссылки",
                                Caption = "Ошибка",
                                Buttons = System.Windows.Forms.MessageBoxButtons.OK,
                                Icon = System.Windows.Forms.MessageBoxIcon.Error
                            };
                            this.SnapIn.Console.ShowDialog(mbp);
                        }
                    }
                    break;
                case "CopyTest":
                    // The copy is a clone of the current settings under a free name derived from
                    // this one; for Ping, with Ping taken and Ping1 free, GetNextTestName returns
                    // Ping1.
                    var newTestProps = (TestConfiguration)this.TestProps.Clone();
                    newTestProps.TestName = this.rootNode.TestListNode.GetNextTestName(newTestProps.TestName);
                    // Takes the same path as a loaded test, so the copy is ready at once and a
                    // failure shows a message box; the configuration is written either way.
                    this.rootNode.TestListNode.AddTest(newTestProps);
                    this.rootNode.WriteConfig();
                    break;
                default:
                    base.OnAction(action, status);
                    break;
            }
        }

        protected override void OnRename(string newText, SyncStatus status)
        {
            // Because this node's own name counts in CheckName, a rename that only changes letter
            // case is refused as not unique.
            base.OnRename(newText, status);

            if (this.DisplayName == newText)
            {
                return;
            }
            if (this.CheckName(newText))
            {
                MessageBoxParameters mbp = new MessageBoxParameters
                {
                    Text = "Имя теста не уникально",
                    Caption = "Ошибка",
                    Buttons = System.Windows.Forms.MessageBoxButtons.OK,
                    Icon = System.Windows.Forms.MessageBoxIcon.Error
                };
                this.SnapIn.Console.ShowDialog(mbp);

                return;
            }
            else
            {
                // Order matters: both lists are updated under the old key, which is still
                // DisplayName here, and only then does DisplayName take the new name; the
                // configuration is written last.
                this.TestProps.TestName= newText;
                this.rootNode.TestListNode.ChangeChildNameRecord(this.DisplayName, TestProps.TestName);
                this.rootNode.TestContainerListNode.RefreshTestName(this.DisplayName, TestProps.TestName);
                this.DisplayName = TestProps.TestName;
                this.rootNode.WriteConfig();
            }
        }

        // Объединение базовых инициализаций конструкторов
        private void Initialize(TestConfiguration testConfiguration, bool paramsNotSet = true)
        {
            this.TestProps = testConfiguration;

            this.DisplayName = this.TestProps.TestName;
            // Both icon choices share selected image 9; only the unselected image depends on
            // paramsNotSet.
            if (paramsNotSet)
            {
                this.ImageIndex = 2;
                this.SelectedImageIndex = 9;
            }
            else
            {
                this.ImageIndex = 3;
                this.SelectedImageIndex = 9;
            }
            // Refresh and rename are the standard verbs; delete works through a custom action and
            // rename through OnRename.
            this.EnabledStandardVerbs = StandardVerbs.Refresh | StandardVerbs.Rename;

            // Тип обрабатываемого интерфейса результата
            var formDescription = new FormViewDescription();
            formDescription.DisplayName = "Test view";
            // The control is the test's own type; Type.GetType with throwOnError true throws when
            // the name can't be resolved, so the constructor fails, which
            // AddTest(TestConfiguration) reports in a message box.
            formDescription.ViewType = typeof(MtFormView);
            // Получатель данных - тип управляющего элемента
            formDescription.ControlType = System.Type.GetType(AssemblyTestHelper.GetTestObjectType(testConfiguration), true);
            this.ViewDescriptions.Add(formDescription);

            // База загрузки в окна - по умолчанию
            this.ViewDescriptions.DefaultIndex = 0;

            // These tags must match the case labels in OnAction.
            this.ActionsPaneItems.Clear();
            this.ActionsPaneItems.Add(new Dction(
                    "Удалить",
                    "Удалить тест",
                    0,
                    "DeleteTest"));

            this.ActionsPaneItems.Add(new Dction(
                    "Копировать",
                    "Копировать тест",
                    0,
                    "CopyTest"));
        }
    }
}
