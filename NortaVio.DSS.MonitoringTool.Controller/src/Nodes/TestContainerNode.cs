/*
 * A scope node for one DSS test container that owns its TestContainerConfiguration. A node built
 * from a control type gets fresh default parameters and is marked new. A node built from stored
 * configuration registers each of its tests with the root's TestListNode and drops tests that list
 * does not know. Delete, copy and rename work through the parent TestContainerListNode so that its
 * name dictionary stays consistent. Each change is then saved with RootNode.WriteConfig. When a
 * DssControl has been attached with SetControll, deletes and test renames are also routed through
 * it.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Controller.Controls;
using NortaVio.DSS.MonitoringTool.Controller.Controls.Helpers;
using NortaVio.DSS.MonitoringTool.Controller.Views;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Controller.Nodes
{
    /// <summary>
    /// The DisplayName of this node doubles as its key in the parent list's ready dictionary.
    /// </summary>
    class TestContainerNode : ScopeNode
    {
        /// <summary>
        /// Null until SetControll is called. When it is null, deletion releases test references
        /// directly through TestListNode.
        /// </summary>
        private DssControl control;
        
        /// <summary>
        /// Delete, copy, rename and test renames read and change this object, and
        /// LoadTestContainerData replaces it.
        /// </summary>
        public TestContainerConfiguration ContainerConfig { get; set; }
        /// <summary>
        /// Возвращает имя узла
        /// </summary>
        public string Name { get { return DisplayName; } }
        /// <summary>
        /// True for nodes created by hand, false for nodes loaded from configuration. It also
        /// chooses the node's icon.
        /// </summary>
        public bool IsNew { get { return isNew; } }

        /// <summary>
        /// Starts as true. AddContainer(TestContainerConfiguration) overwrites it with the result
        /// of the licence check.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        
        #region Private members
        /// <summary>
        /// Узел-родитель
        /// </summary>
        private readonly RootNode rootNode;

        /// <summary>
        /// Флаг, показывающий, был ли добавлен этот DSS вручную, или через файл конфигурации
        /// </summary>
        private bool isNew = true;
        #endregion

        #region ctors
        
        /// <summary>
        /// Creates a configuration from the control: its type name, the given name and its default
        /// parameters. No tests are registered with TestListNode here.
        /// </summary>
        public TestContainerNode(Controls.TestContainerControlBase container, string name)
            : base(true)
        {
            this.rootNode = (RootNode)SnapIn.RootNode;
            TestContainerConfiguration newConfig = new TestContainerConfiguration();
            newConfig.ContainerType = container.GetConfigurationTypeName();
            newConfig.ContainerName = name;
            newConfig.ContainerParams = container.GetDefaultConfig();
            this.Initialize(newConfig);
        }

        /// <summary>
        /// Used for containers read from stored configuration. Note that it changes the
        /// configuration object passed in.
        /// </summary>
        public TestContainerNode(TestContainerConfiguration testContainerConfig) 
            : base(true)
        {
            this.rootNode = (RootNode)SnapIn.RootNode;
            TestListNode testListNode = rootNode.TestListNode;
            // ToArray takes a snapshot so that Remove inside the loop does not disturb the
            // iteration. For example, tests {"A", "B"} where TestListNode lacks "B" leave Tests =
            // {"A"}, with "A"'s usage counter raised.
            foreach (string testId in testContainerConfig.Tests.ToArray())
            {
                try
                {
                    testListNode.IncrementTestUsing(testId);
                }
                catch (KeyNotFoundException)
                {
                    testContainerConfig.Tests.Remove(testId);
                }
            }

            this.Initialize(testContainerConfig, false);
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Обработчик действий узла в MMC
        /// </summary>
        /// <param name="action">Действие</param>
        /// <param name="status">Статус нажатия</param>
        protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
        {
            // Tags match the actions created in Initialize.
            var actionName = (string)action.Tag;
            switch (actionName)
            {
                // Удаление сервис провайдера
                case "DeleteDss":
                    // Removal from the parent comes first. If it throws, the test usage counters
                    // are left untouched. The tests are then released either through the attached
                    // control or by decrementing each test's count.
                    rootNode.TestContainerListNode.DeleteChildNode(this);
                    if (this.control != null)
                    {
                        this.control.DeleteAllUsingTestsReferences();
                    }
                    else
                    {
                        foreach (string test in ContainerConfig.Tests)
                        {
                            rootNode.TestListNode.DecrementTestUsing(test);
                        }
                    }
                    break;
                // Копирование конфигурации сервис провайдера
                case "CopyDss":
                    // The copy gets a free name derived from the original, for example "DSS"
                    // becomes "DSS1". AddContainer then builds its node, which increments the
                    // usage of the copied tests. The branch saves and returns on its own.
                    var containerCopyConfig = (TestContainerConfiguration)ContainerConfig.Clone();
                    containerCopyConfig.ContainerName = rootNode.TestContainerListNode.GetNextContainerName(containerCopyConfig.ContainerName);
                    rootNode.TestContainerListNode.AddContainer(containerCopyConfig);
                    rootNode.WriteConfig();
                    return;
                default:
                    base.OnAction(action, status);
                    return;
            }
            // Reached only by the delete branch, since copy and default both return earlier.
            rootNode.WriteConfig();
        }

        protected override void OnRename(string newText, SyncStatus status)
        {
            // An unchanged name returns early, with nothing saved.
            if (DisplayName == newText)
            {
                return;
            }

            // CheckName also sees this node's own name and ignores case, so a rename that only
            // changes letter case is rejected as a duplicate.
            if (CheckName(newText))
            {
                var mmcInfo = new MessageBoxParameters()
                {
                    Text = "Имя не уникально",
                    Caption = "Ошибка",
                    Buttons = MessageBoxButtons.OK,
                    Icon = MessageBoxIcon.Error
                };
                base.SnapIn.Console.ShowDialog(mmcInfo);
                return;
            }

            // The new name is stored in the configuration before RefreshName runs, because
            // RefreshName reads the old DisplayName as the dictionary key and the new name from
            // ContainerConfig.
            ContainerConfig.ContainerName = newText;
            this.RefreshName();
            base.OnRename(newText, status);
        }
        /// <summary>
        /// Метод для получения даннных о провайдере
        /// </summary>
        /// <returns>Провайдер</returns>
        public TestContainerConfiguration GetTestContainerData()
        {
            return ContainerConfig;
        }
        /// <summary>
        /// Изменение флага готовности к тестированию
        /// </summary>
        /// <param name="isReady">Возможность тестрирования</param>
        public void ChangeReadyStatus(bool isReady)
        {
            // Looks up the parent's ready dictionary by DisplayName. An unknown name throws
            // KeyNotFoundException.
            rootNode.TestContainerListNode.ChangeReadyContainerProperty(this.DisplayName, isReady);
        }

        /// <summary>
        /// Builds a new list with every occurrence of oldName replaced, keeping the order. For
        /// example, {"A", "B", "A"} with A→C becomes {"C", "B", "C"}.
        /// </summary>
        internal void RefreshTestName(string oldName, string newName)
        {
            var updatedContainerTestConfiguration = new List<string>();
            foreach (string test in ContainerConfig.Tests)
            {
                if (test == oldName)
                {
                    updatedContainerTestConfiguration.Add(newName);
                }
                else
                {
                    updatedContainerTestConfiguration.Add(test);
                }
            }

            ContainerConfig.Tests = updatedContainerTestConfiguration;

            //Обновление конфигурации тестового кейса по тестируемому приложению
            if (ContainerConfig.TestTrackingConfiguration != null )
            {
                // The tracking entry for oldName is replaced by one for newName, but only when it
                // is present.
                if (ContainerConfig.TestTrackingConfiguration.Contains(oldName))
                {
                    ContainerConfig.TestTrackingConfiguration.Remove(oldName);
                    ContainerConfig.TestTrackingConfiguration.Add(newName);
                }
            }

            // The attached control gets the rename too, if one is set.
            if (control != null)
            {
                control.RefreshTestName(oldName, newName);
            }
        }

        /// <summary>
        /// Метод для загрузки конфигурации
        /// </summary>
        /// <param name="testContainerConfig">Конфигурация тестирования</param>
        internal void LoadTestContainerData(TestContainerConfiguration testContainerConfig)
        {
            // Replaces the configuration and saves it. DisplayName and the parent's keys are not
            // changed here.
            this.ContainerConfig = testContainerConfig;
            rootNode.WriteConfig();
        }

        /// <summary>
        /// Метод обновлений ссылок после смены имени
        /// </summary>
        internal void RefreshName()
        {
            // Moves the parent's dictionary key from the current DisplayName to the configured
            // name, then updates DisplayName and saves.
            rootNode.TestContainerListNode.ChangeChildNameRecord(DisplayName, ContainerConfig.ContainerName);
            DisplayName = ContainerConfig.ContainerName;
            rootNode.WriteConfig();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Метод инициализации
        /// </summary>
        /// <param name="testContainerConfig">Конфигурация тестрирования</param>
        /// <param name="isNew">Флаг указывающий был ли узел добвлен вручную</param>
        private void Initialize(TestContainerConfiguration testContainerConfig, bool isNew = true)
        {
            // Sets isNew and the configuration before anything reads them below.
            this.isNew = isNew;
            this.ContainerConfig = testContainerConfig;

            // Set the scope node's display name.
            DisplayName = ContainerConfig.ContainerName;

            // Allow renaming and instruct the SnapIn base class to call OnRename.
            EnabledStandardVerbs = StandardVerbs.Rename;

            // Set the scope node's image.

            // If this is a new node, set the image to 7 and SelectedImageIndex to 9.
            if (isNew)
            {
                // Indices point into the snap-in's image list: 7 and 8 are server_error and
                // server_ok, and 9 is hourglass when selected.
                ImageIndex = 7;
                SelectedImageIndex = 9;
            }
            //If this is not a new node, set the image to 8 and SelectedImageIndex to 9.
            else
            {
                ImageIndex = 8;
                SelectedImageIndex = 9;
            }
            // Create a ViewDescription and add it to the collection of ViewDescriptions.

            // Create a FormViewDescription.
            FormViewDescription fViewDescription = new FormViewDescription();
            fViewDescription.ViewType = typeof(MtFormView);
            fViewDescription.DisplayName = "DSS view";
            // The control type comes from a type name given by the helper. Type.GetType returns
            // null when that name cannot be resolved.
            fViewDescription.ControlType = Type.GetType(AssemblyContainerHelper.GetContainerObjectType(testContainerConfig));
            this.ViewDescriptions.Add(fViewDescription);
            this.ViewDescriptions.DefaultIndex = 0;

            // Clearing first leaves exactly the two actions below. Their Tags must match the cases
            // in OnAction.
            ActionsPaneItems.Clear();
            // Добавить действие удаления
            ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action("Удалить", "Удалить конфигурацию данного экземпляра тестрования", 0, "DeleteDss"));
            // Добавить действие копирования
            ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action("Копировать", "Копировать конфигурацию данного экземпляра тестирования", 0, "CopyDss"));

        }

        /// <summary>
        /// Returns true when the name is already taken. It checks all of the parent's names, this
        /// node's own included, ignoring case.
        /// </summary>
        public bool CheckName(string name)
        {
            if (rootNode.TestContainerListNode.GetChildrenNames().Any(key => string.Equals(key, name, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Gives this node a control to route deletion and test renames through.
        /// </summary>
        public void SetControll(DssControl control)
        {
            this.control = control;
        }
    }
}
