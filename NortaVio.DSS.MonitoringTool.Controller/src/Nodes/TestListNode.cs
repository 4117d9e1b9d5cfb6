/*
 * Holds the test instances of the scope tree and keeps, beside the child nodes, a dictionary keyed
 * by test name with each test's readiness, reference count, test set and licence. Tests come
 * either from the loaded configuration, ready at once, or from the add dialog, where only tests
 * without parameters are ready at once. Each dictionary key must equal the child's DisplayName,
 * because the ready-test queries look entries up by that name, so renames go through
 * ChangeChildNameRecord. Reference counts change through IncrementTestUsing and
 * DecrementTestUsing, and CanDeleteTest permits deletion only at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.MonitoringTool.Controller.Forms;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Test;

using Microsoft.ManagementConsole;

namespace NortaVio.DSS.MonitoringTool.Controller.Nodes
{

    /// <summary>
    /// Bookkeeping for one test; as a struct stored by value in the dictionary it can't be changed
    /// in place, so every update below writes back a whole new instance that copies the fields it
    /// keeps.
    /// </summary>
    internal struct TestNodeInfo
    {
        public bool ReadyToUse { get; set; }
        public int ReferenceCounter { get; set; }
        public TestSetType TestSetType { get; set; }
        public LicenceTestType TestLicence { get; set; }
    }

    /// <summary>
    /// Узел с экземплярами тестов
    /// </summary>
    internal class TestListNode : ScopeNode
    {
        /// <summary>
        /// Справочник тестов, для сохранения ссылок на них
        /// </summary>
        private readonly Dictionary<string, TestNodeInfo> testReferenceDictionary;
        /// <summary>
        /// The root whose licence and minimum mode decide which tests may be added and which nodes
        /// are enabled.
        /// </summary>
        private readonly RootNode rootNode;

        /// <summary>
        /// Создание узла
        /// </summary>
        public TestListNode()
        {
            this.testReferenceDictionary = new Dictionary<string, TestNodeInfo>();
            this.Initialize();
            // Read after Initialize; the cast expects the snap-in's root to be a RootNode.
            this.rootNode = (RootNode)this.SnapIn.RootNode;
        }

        /// <summary>
        /// Реакция на действие
        /// </summary>
        /// <param name="action">Текущее действие</param>
        /// <param name="status"></param>
        protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
        {
            // Only the AddTest action is handled here: it opens the add dialog with this node, the
            // root's licence and the mode flag.
            if ((string)action.Tag == "AddTest")
            {
                AddTestNodeForm addTestDialog = new AddTestNodeForm(this, this.rootNode.LicenceType, this.rootNode.IsMinimumMode);
                this.SnapIn.Console.ShowDialog(addTestDialog);

                return;
            }

            base.OnAction(action, status);
        }

        /// <summary>
        /// Добавить тест
        /// </summary>
        /// <param name="test">Экземпляр теста</param>
        public void AddTest(TestBase test)
        {
            // The new node gets a free name built from the test's display name, see
            // GetNextTestName.
            string nextName = this.GetNextTestName(test.GetTestDisplayName());
            // Tests whose type derives from NoParamsTestBase need no settings, so they are ready
            // at once and the configuration is written immediately; other tests start not ready,
            // and WriteConfigToFile leaves not-ready tests out of the file.
            if (Type.GetType(test.GetFullTypeName()).IsSubclassOf(typeof(NoParamsTestBase)))
            {
                var testNode = new TestNode(test, nextName, false);
                this.Children.Add(testNode);
                var newTestInfo = new TestNodeInfo { ReferenceCounter = 0, ReadyToUse = true, TestSetType = test.GetTestSet(), TestLicence = test.GetLicence() };
                this.testReferenceDictionary.Add(nextName, newTestInfo);
                this.rootNode.WriteConfig();
            }
            else
            {
                var testNode = new TestNode(test, nextName);
                this.Children.Add(testNode);
                var newTestInfo = new TestNodeInfo { ReferenceCounter = 0, ReadyToUse = false, TestSetType = test.GetTestSet(), TestLicence = test.GetLicence() };
                this.testReferenceDictionary.Add(nextName, newTestInfo);
            }
        }

        /// <summary>
        /// Добавить тест
        /// </summary>
        /// <param name="props">Конфигурация теста</param>
        public void AddTest(TestConfiguration props)
        {
            // Used for tests from the loaded file and for copies; any failure here, such as an
            // unresolvable test type, a test without minimum-mode support while that mode is on,
            // or a name already in the dictionary, is shown in a message box and the node is not
            // added.
            try
            {
                var testNode = new TestNode(props);
                // The test object is created only to query its capabilities and is disposed when
                // the using block ends.
                using (var test = AssemblyTestHelper.GetTestObject(props))
                {
                    if (!test.MinModeSupported() && this.rootNode.IsMinimumMode)
                    {
                        throw new Exception("Тест не поддерживает работу в минимальном режиме");
                    }
                    var newName = props.TestName;

                    var newTestInfo = new TestNodeInfo
                    {
                        ReferenceCounter = 0,
                        ReadyToUse = true,
                        TestSetType = test.GetTestSet(),
                        TestLicence = test.GetLicence()
                    };

                    this.testReferenceDictionary.Add(newName, newTestInfo);
                    // A test whose licence the current licence does not support is still added and
                    // counted as ready, but its node is disabled.
                    testNode.IsEnabled = LicenceTestTypeExtensions.IsSupportedLicence(this.rootNode.LicenceType, test.GetLicence());
                }
                this.Children.Add(testNode);
            }
            catch (Exception e)
           {
                MessageBox.Show("Не удалось добавить тест [" + props.TestName + "], " + e.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Внести изменения о названии дочернего теста в справочник ссылок
        /// </summary>
        /// <param name="oldName">Старое имя</param>
        /// <param name="newName">Предполагаемое имя</param>
        internal void ChangeChildNameRecord(string oldName, string newName)
        {
            // Moves the entry to the new key with all its fields; the same name changes nothing,
            // an unknown old name throws, and an existing new name makes Add throw
            // ArgumentException before the old entry is removed.
            if (this.testReferenceDictionary.ContainsKey(oldName))
            {
                if (oldName != newName)
                {
                    this.testReferenceDictionary.Add(newName, this.testReferenceDictionary[oldName]);
                    this.testReferenceDictionary.Remove(oldName);
                }
            }
            else
            {
                throw new KeyNotFoundException("Невозможно изменить имя теста для ссылок: Узел не содежит данных о тесте " + oldName);
            }
        }

        /// <summary>
        /// Получить коллекцию активных тестов
        /// </summary>
        /// <returns>Коллекция активных тестов</returns>
        public List<TestConfiguration> GetReadyTestCollection()
        {
            // Перебираем тесты, если их статус - "готов", то добавляем в коллекцию
            var result = new List<TestConfiguration>();

            // Every child is cast to TestNode and looked up by DisplayName, so each child needs an
            // entry under its current name or the indexer throws KeyNotFoundException.
            foreach (TestNode child in this.Children)
            {
                if (this.testReferenceDictionary[child.DisplayName].ReadyToUse)
                {
                    result.Add(child.TestProps);
                }
            }

            return result;
        }

        /// <summary>
        /// Получить коллекцию активных тестов
        /// </summary>
        /// <returns>Коллекция активных тестов</returns>
        public List<TestConfiguration> GetReadyTestCollection(TestSetType testSetType, LicenceTestType licence = (LicenceTestType)(-1))
        {
            // Перебираем тесты, если их статус - "готов", то добавляем в коллекцию
            var result = new List<TestConfiguration>();

            // Same walk with two more filters: the test's set must contain every flag of
            // testSetType (Enum.HasFlag, so a zero value matches all), and the given licence must
            // support the test's licence.
            foreach (TestNode child in this.Children)
            {
                if (this.testReferenceDictionary[child.DisplayName].ReadyToUse)
                {
                    if (this.testReferenceDictionary[child.DisplayName].TestSetType.HasFlag(testSetType))
                    {
                        if (licence.IsSupportedLicence(this.testReferenceDictionary[child.DisplayName].TestLicence))
                        {
                            result.Add(child.TestProps);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Получить название готовых тестов
        /// </summary>
        /// <param name="testSetType"></param>
        /// <returns></returns>
        public List<string> GetReadyChildrenNames(TestSetType testSetType, LicenceTestType licence = (LicenceTestType)(-1))
        {
            // The same three filters applied to the dictionary keys instead of the children, so
            // the order is not necessarily the node order.
            return this.testReferenceDictionary.Keys.ToList().Where(p => this.testReferenceDictionary[p].ReadyToUse && this.testReferenceDictionary[p].TestSetType.HasFlag(testSetType) && licence.IsSupportedLicence(this.testReferenceDictionary[p].TestLicence)).ToList();
        }

        /// <summary>
        /// Получить имена дочерних тестов
        /// </summary>
        /// <returns></returns>
        public List<string>  GetChildrenNames()
        {
            // A copy of the keys, so callers can iterate it while the dictionary changes.
            return this.testReferenceDictionary.Keys.ToList();
        }

        /// <summary>
        /// Проверка может ли быть удален тест, на уровне базы ссылок
        /// </summary>
        /// <param name="testName">Имя проверяемого теста</param>
        /// <returns>True - если ссылок на тест нет, false - если ссылки есть</returns>
        public bool CanDeleteTest(string testName)
        {
            // True only when no references are counted; an unknown name throws instead of
            // returning false.
            if (this.testReferenceDictionary.ContainsKey(testName))
            {
                if (this.testReferenceDictionary[testName].ReferenceCounter == 0)
                {
                    return true;
                }
                return false;
            }
            else
            {
                throw new KeyNotFoundException(string.Format("Невозможно проверить данные теста, так как узел с именем {0} не найден", testName));
            }
        }

        /// <summary>
        /// Удалить дочерний узел
        /// </summary>
        /// <param name="testNode">Удаляемый узел</param>
        internal void DeleteChildNode(TestNode testNode)
        {
            // Removes the entry and the child together but does not write the configuration;
            // TestNode does that after calling this.
            if (this.testReferenceDictionary.ContainsKey(testNode.DisplayName))
            {
                this.testReferenceDictionary.Remove(testNode.DisplayName);
                this.Children.Remove(testNode);
            }
            else
            {
                throw new KeyNotFoundException("Невозможно удалить узел так как он не является дочерним");
            }
        }

        /// <summary>
        /// Изменить состояние теста (ГОТОВ - НЕ ГОТОВ)
        /// </summary>
        /// <param name="testName">Имя проверяемого теста</param>
        /// <param name="isReady">Готовность</param>
        public void ChangeReadyTestProperty(string testName, bool isReady)
        {
            if (this.testReferenceDictionary.ContainsKey(testName))
            {
                // Rebuilt with the same counter, licence and set, so only readiness changes.
                this.testReferenceDictionary[testName] = new TestNodeInfo { ReferenceCounter = this.testReferenceDictionary[testName].ReferenceCounter, ReadyToUse = isReady, TestLicence = this.testReferenceDictionary[testName].TestLicence, TestSetType = this.testReferenceDictionary[testName].TestSetType };
            }
            else
            {
                throw new KeyNotFoundException(string.Format("Невозможно изменить данные узла теста, так как узел с именем {0} не найден", testName));
            }
        }

        /// <summary>
        /// Увеличить счетчик ссылок на тест с именем testName
        /// </summary>
        /// <param name="testName">Имя проверяемого теста</param>
        public void IncrementTestUsing(string testName)
        {
            if (this.testReferenceDictionary.ContainsKey(testName))
            {
                // Adds one to the counter and keeps the other fields.
                this.testReferenceDictionary[testName] = new TestNodeInfo {ReadyToUse = this.testReferenceDictionary[testName].ReadyToUse, ReferenceCounter = this.testReferenceDictionary[testName].ReferenceCounter + 1, TestLicence = this.testReferenceDictionary[testName].TestLicence, TestSetType = this.testReferenceDictionary[testName].TestSetType };
            }
            else
            {
                throw new KeyNotFoundException(string.Format("Невозможно изменить данные узла теста, так как узел с именем {0} не найден", testName));
            }
        }

        /// <summary>
        /// Уменьшить счетчик ссылок на тест с именем testName
        /// </summary>
        /// <param name="testName">Имя проверяемого теста</param>
        public void DecrementTestUsing(string testName)
        {
            if (this.testReferenceDictionary.ContainsKey(testName))
            {
                // Subtracts one from the counter and keeps the other fields; CanDeleteTest allows
                // deletion again only once it is back at zero.
                this.testReferenceDictionary[testName] = new TestNodeInfo {ReadyToUse = this.testReferenceDictionary[testName].ReadyToUse, ReferenceCounter = this.testReferenceDictionary[testName].ReferenceCounter - 1, TestLicence = this.testReferenceDictionary[testName].TestLicence, TestSetType = this.testReferenceDictionary[testName].TestSetType};
            }
            else
            {
                throw new KeyNotFoundException(string.Format("Невозможно изменить данные узла теста, так как узел с именем {0} не найден", testName));
            }
        }

        /// <summary>
        /// Инициализация свойств контейнера
        /// </summary>
        protected void Initialize()
        {
            this.DisplayName = "Экземпляры тестов";
            this.ImageIndex = 1;
            this.SelectedImageIndex = 1;
            // No standard verbs; adding is offered only through the AddTest action handled in
            // OnAction.
            this.EnabledStandardVerbs = StandardVerbs.None;

            this.ActionsPaneItems.Clear();
            this.ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(
                "Добавить",
                "Добавить новый тест",
                0,
                "AddTest"));
        }

        /// <summary>
        /// Получение свободного имени
        /// </summary>
        /// <param name="testType">Название типа теста</param>
        /// <returns>Имя свободного теста ["testType" + i (i - типа int)] </returns>
        public string GetNextTestName(string testType)
        {
            // Tries the bare name first, then the name with 1, 2, 3 and so on appended, returning
            // the first that is not a key; with Ping and Ping1 taken, index 0 gives Ping (taken),
            // 1 gives Ping1 (taken), and 2 gives Ping2, which is returned.
            int index = 0;
            while (true)
            {
                // Формируем имя как типа теста + номер (если тип присутствует в имен - начиная с номера 1)
                string nextName = index == 0 ? testType : testType + index.ToString();

                // The comparison is case-sensitive, unlike TestNode.CheckName.
                if (this.testReferenceDictionary.Keys.All(key => key != nextName))
                {
                    return nextName;
                }

                index++;
            }
        }
    }

}
