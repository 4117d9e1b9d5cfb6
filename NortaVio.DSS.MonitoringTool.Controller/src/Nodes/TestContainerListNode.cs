/*
 * A scope node that lists the DSS test containers as TestContainerNode children. Alongside
 * Children it keeps a dictionary from each container's display name to a ready flag. The
 * dictionary keys are the set of taken names, used for uniqueness checks and for generating new
 * names. TestContainerNode calls back into DeleteChildNode, ChangeReadyContainerProperty and
 * ChangeChildNameRecord to keep the keys in step with each child's DisplayName. New containers
 * arrive either from the add dialog, carrying a control type and a generated name, or from stored
 * configuration under their saved name.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Controller.Forms;
using Microsoft.ManagementConsole;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Controller.Nodes
{
    /// <summary>
    /// Класс, отображающий в MMC список испытуемых DSS
    /// </summary>
    class TestContainerListNode : ScopeNode
    {
        /// <summary>
        /// Словарь для экземпляров DSS, которые будут проверятся на доступность
        /// </summary>
        private readonly Dictionary<string, bool> containerReadyList;

        /// <summary>
        /// Узел, хранящий информацию обо всех узлах
        /// </summary>
        private readonly RootNode rootNode;

        /// <summary>
        /// The cast requires the snap-in root to already be a RootNode when this node is built.
        /// </summary>
        public TestContainerListNode()
        {
            this.Initialize();
            containerReadyList = new Dictionary<string, bool>();
            this.rootNode = (RootNode)SnapIn.RootNode;
        }

        /// <summary>
        /// Метод для действия MMC
        /// </summary>
        /// <param name="action">Действие</param>
        /// <param name="status">Статус выполнения</param>
        protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
        {
            // The Tag string set on each action in Initialize selects the branch. Unknown tags go
            // to the base class.
            switch ((string)action.Tag)
            {
                case "AddTestContainer":
                    {
                        // The dialog receives this node and the root's licence type, and is shown
                        // modally through the MMC console.
                        Forms.AddContainerNodeForm addForm = new Forms.AddContainerNodeForm(this, rootNode.LicenceType);
                        this.SnapIn.Console.ShowDialog(addForm);
                        break;
                    }
                default:
                    {
                        base.OnAction(action, status);
                        break;
                    }
            }
        }
        /// <summary>
        /// Добавить новый контейнер (сервис провайдер DSS)
        /// </summary>
        /// <param name="container">Контейнер, который хранит информацию о сервис провайдере</param>
        public void AddContainer(Controls.TestContainerControlBase container)
        {
            #region Формирование имени контейнера
            // Asks for a free name derived from the control's display name, so a second container
            // of the same kind becomes, for example, "Name1".
            string containerName = GetNextContainerName(container.GetContainerDisplayName());
            #endregion
            #region Добавление узла TestContainerNode в интерфейс MMC
            TestContainerNode node = new TestContainerNode(container, containerName);
            this.Children.Add(node);
            #endregion
            // Containers added by hand start as ready.
            containerReadyList.Add(containerName, true);
        }

        /// <summary>
        /// Метод добавления экземпляра тестирования (DSS)
        /// </summary>
        /// <param name="testContainerConfiguration">Конфигурация испытуемого DSS</param>
        public void AddContainer(TestContainerConfiguration testContainerConfiguration)
        {
            // A stored name is used as is, not made unique. A duplicate name makes Dictionary.Add
            // throw before Children.Add, so the node is not shown and the error goes to the
            // message box below.
            try
            {
                string name = testContainerConfiguration.ContainerName;
                TestContainerNode node = new TestContainerNode(testContainerConfiguration);
                containerReadyList.Add(name, true);
                this.Children.Add(node);
                // A container object is built only to read its licence and is disposed right
                // after. If this step throws, the node is already in Children and the dictionary,
                // and IsEnabled keeps its default of true.
                using (var container =
                    Controls.Helpers.AssemblyContainerHelper.GetContainerObject(testContainerConfiguration))
                {
                    node.IsEnabled =
                        Tester.Enums.LicenceTestTypeExtensions.IsSupportedLicence(rootNode.LicenceType,
                            container.GetLicence());
                }
            }
            catch (Exception exc)
            {
                // Failures are reported to the user and not rethrown, so loading of the remaining
                // containers can continue.
                System.Windows.Forms.MessageBox.Show("Не удалось добавить контейнер [" + testContainerConfiguration.ContainerName + "], " + exc.Message
                                                     , "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Метод удаления дочернего узла из TestContainerListNode
        /// </summary>
        /// <param name="containerNode">Контейнер, который нужно удалить</param>
        internal void DeleteChildNode(TestContainerNode containerNode)
        {
            // The lookup uses the node's DisplayName. This works only while DisplayName equals the
            // dictionary key, which RefreshName maintains on rename.
            if (containerReadyList.ContainsKey(containerNode.DisplayName))
            {
                containerReadyList.Remove(containerNode.DisplayName);
                this.Children.Remove(containerNode);
            }
            else
            {
                // Thrown for a node whose name is not recorded here. Nothing is removed in that
                // case.
                throw new KeyNotFoundException("Невозможно удалить узел так как он не является дочерним");
            }
        }

        /// <summary>
        /// Метод изменение статуса готовности DSS к тестированию
        /// </summary>
        /// <param name="displayName">Имя DSS</param>
        /// <param name="isReady">Статус готовности</param>
        internal void ChangeReadyContainerProperty(String displayName, bool isReady)
        {
            // The name must already be a key. The flag is only overwritten, never added.
            if (containerReadyList.ContainsKey(displayName))
            {
                containerReadyList[displayName] = isReady;
            }
            else
            {
                throw new KeyNotFoundException("Невозможно изменить состояние готовности DSS: Узел не содержит данных о DSS с именем " + displayName);
            }
        }

        /// <summary>
        /// Метод для изменения ссылок на тесты
        /// </summary>
        /// <param name="oldName">Старое имя теста</param>
        /// <param name="newName">Новое имя теста</param>
        internal void ChangeChildNameRecord(string oldName, string newName)
        {
            // Moves the ready flag from the old key to the new one, and does nothing when the
            // names are equal. If newName is already a key, Add throws and the old entry is left
            // in place.
            if (containerReadyList.ContainsKey(oldName))
            {
                if (oldName != newName)
                {
                    containerReadyList.Add(newName, containerReadyList[oldName]);
                    containerReadyList.Remove(oldName);
                }
            }
            else
            {
                throw new KeyNotFoundException("Невозможно изменить имя теста для ссылок: Узел не содежит данных о тесте " +
                    oldName);
            }
        }

        /// <summary>
        /// Метод для получения коллекции DSS
        /// </summary>
        /// <returns>Коллекция дочерних элементов TestContainerNode</returns>
        internal List<TestContainerConfiguration> GetContainerCollection()
        {
            var containers = new List<TestContainerConfiguration>();
            // The cast in foreach expects every child to be a TestContainerNode. Configurations
            // are collected in the order of Children.
            foreach (TestContainerNode childrenNode in Children)
            {
                containers.Add(childrenNode.ContainerConfig);
            }
            return containers;
        }

        /// <summary>
        /// Collects every name whose flag is false. The order is the dictionary's enumeration
        /// order.
        /// </summary>
        internal List<string> GetNotReadyNodes()
        {
            var results = new List<string>();
            foreach (var key in containerReadyList.Keys)
            {
                if (containerReadyList[key] == false)
                {
                    results.Add(key);
                }
            }
            return results;
        }

        /// <summary>
        /// Passes a test rename on to every child so each one can update its own list of test
        /// references.
        /// </summary>
        public void RefreshTestName(string oldName, string newName)
        {
            foreach (var childrenNode in Children)
            {
                ((TestContainerNode)childrenNode).RefreshTestName(oldName, newName);
            }
        }

        /// <summary>
        /// Uses the base name first, then the base name plus 1, 2 and so on. For base "DSS" with
        /// keys {"DSS", "DSS1"}: i=0 gives "DSS" (taken), i=1 gives "DSS1" (taken), i=2 returns
        /// "DSS2". The comparison is ordinal and case-sensitive, unlike
        /// TestContainerNode.CheckName.
        /// </summary>
        public string GetNextContainerName(string testType)
        {
            int i = 0;
            while (true)
            {
                string nextName = i == 0 ? testType : testType + i;
                if(containerReadyList.Keys.All(key => key != nextName))
                {
                    return nextName;
                }

                i++;
            }
        }

        /// <summary>
        /// ToList returns a new list, so callers get a snapshot of the names, not a live view.
        /// </summary>
        public List<string> GetChildrenNames()
        {
            return containerReadyList.Keys.ToList();
        }
        /// <summary>
        /// Метод инициализации TestContainerListNode
        /// </summary>
        protected void Initialize()
        {
            // Set the scope node's display name.
            DisplayName = "Экземпляры тестирования";

            // Set the scope node's image.
            ImageIndex = 6;
            // Index 6 is the server icon in the snap-in's image list.
            SelectedImageIndex = 6;

            EnabledStandardVerbs = StandardVerbs.None;
            // Clearing first leaves exactly one action. Its Tag "AddTestContainer" must match the
            // case in OnAction.
            ActionsPaneItems.Clear();
            // Добавить действие "Добавить"
            ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action("Добавить", "Добавить экземпляр для тестирование", 0, "AddTestContainer"));
        }
    }
}
