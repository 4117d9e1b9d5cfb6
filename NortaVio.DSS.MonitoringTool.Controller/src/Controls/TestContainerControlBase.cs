namespace NortaVio.DSS.MonitoringTool.Controller.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using Actions;
    using Configuration;
    using Forms;
    using Microsoft.ManagementConsole;
    using Nodes;
    using Tester.Enums;
    using Tester.Interfaces;

    /// <summary>
    /// Базовый класс для форм, управляющих контейнерами тестирования
    /// </summary>
    public partial class TestContainerControlBase : UserControl, ILoadable, IFormViewControl
    {
        /// <summary>
        /// Состояние параметров формы <see cref="TestContainerControlBase"/>
        /// </summary>
        private ParamStateEnum paramState;

        /// <summary>
        /// Ссылка на представление содержащее текущую форму
        /// </summary>
        private FormView parentFormView;

        /// <summary>
        /// Родительский контейнер
        /// </summary>
        private TestContainerNode parentNode;

        /// <summary>
        /// Лист тестов
        /// </summary>
        private TestListNode testListNode;

        private RootNode rootNode;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="TestContainerControlBase"/>
        /// </summary>
        protected TestContainerControlBase()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Режим минимального тестирования
        /// </summary>
        protected bool IsMinimumMode { get; set; }

        /// <summary>
        /// Получает имя контейнера
        /// </summary>
        protected string NodeName
        {
            // Valid only after LoadData has set parentNode. Before that this throws
            // NullReferenceException.
            get { return this.parentNode.Name; }
        }

        /// <summary>
        /// Данные о конфигурации контейнера тестирования
        /// </summary>
        protected TestContainerConfiguration СonfigurationData { get; set; }

        /// <summary>
        /// Инициализация консоли
        /// </summary>
        /// <param name="view">Консоль</param>
        public void Initialize(FormView view)
        {
            this.parentFormView = view;

            // The cast throws InvalidCastException if the view's scope node is not a
            // TestContainerNode.
            var scopetNode = (TestContainerNode)this.parentFormView.ScopeNode;

            // A disabled node disables the whole control, including every button on it.
            this.Enabled = scopetNode.IsEnabled;
        }

        /// <summary>
        /// Загрузка данных
        /// </summary>
        public void LoadData()
        {
            // Requires Initialize to have run first, since parentFormView is read here. parentNode
            // must be set before any control is touched below, because change events reach
            // UpdateNodeStatus through it.
            this.parentNode = (TestContainerNode)this.parentFormView.ScopeNode;
            this.rootNode = (RootNode)this.parentNode.SnapIn.RootNode;
            this.IsMinimumMode = this.rootNode.IsMinimumMode;
            this.testListNode = this.rootNode.TestListNode;

            this.СonfigurationData = this.parentNode.GetTestContainerData();

            // Setting Checked fires CheckedChanged only when the value actually differs, and each
            // handler marks the state Changed.
            this.ActiveCheckBox.Checked = this.СonfigurationData.Active;
            this.stopOnFistErrorCheckBox.Checked = this.СonfigurationData.StopTestsOnFirstError;

            if (this.СonfigurationData.TestingDeltaMinutes.HasValue)
            {
                // Checking this box runs IndividualPeriodAvailability, which fills the box with
                // the global default. The next line must therefore come after it so the stored
                // period wins.
                this.individualPeriodCheckBox.Checked = true;
                this.testingDeltaTextBox.Text = this.СonfigurationData.TestingDeltaMinutes.ToString();
            }
            else
            {
                this.individualPeriodCheckBox.Checked = false;
                this.testingDeltaTextBox.Text = string.Empty;
            }

            // A null tracking list becomes an empty one, so later code can call Contains and
            // Remove on it without checks.
            if (this.СonfigurationData.TestTrackingConfiguration == null)
            {
                this.СonfigurationData.TestTrackingConfiguration = new List<string>();
            }

            // Must run before RefreshAvailableTestList, which leaves out anything already in the
            // added list. It also reads Tests.Count, so Tests must not be null.
            this.RefreshAddedTestList();

            // The subclass hook runs before the state is reset below. Any control events it fires
            // are therefore not left showing as Changed.
            this.LoadContainerConfiguration();

            // Новая форма всегда в состоянии не готовности при создании
            if (this.parentNode.IsNew)
            {
                // This reset comes after every control is filled, so it overwrites the Changed
                // state raised by their events.
                this.UpdateParamsStatus(ParamStateEnum.NotSet);
            }
            else
            {
                this.UpdateParamsStatus(ParamStateEnum.Default);
            }

            this.RefreshAvailableTestList();
        }

        /// <summary>
        /// Полное имя тип/DLL-сборка для формы
        /// </summary>
        /// <returns>Полное имя тип/DLL-сборка для выбранного шаблона</returns>
        public string GetConfigurationTypeName()
        {
            // Сохраняемый тип это класс контейнера тестирования
            return this.GetType().FullName;
        }

        /// <summary>
        /// Assembly.ToString gives the full display name. The result looks like "Ns.Type,Asm,
        /// Version=…, Culture=…, PublicKeyToken=…", the form Type.GetType accepts.
        /// </summary>
        public string GetFullTypeName()
        {
            // Сохраняемый тип это класс контейнера тестирования
            return $"{this.GetType().FullName},{this.GetType().Assembly}";
        }

        /// <summary>
        /// Получает тип лицензии
        /// </summary>
        /// <returns>Тип лицензии</returns>
        public virtual LicenceTestType GetLicence()
        {
            return (LicenceTestType)(-1);
        }

        /// <summary>
        /// Получение тестовых наборов для данного контейнера
        /// </summary>
        /// <returns>Тест сет</returns>
        public virtual TestSetType GetTestSet()
        {
            return TestSetType.Common;
        }

        /// <summary>
        /// Получаем реализованный тип контейнера
        /// </summary>
        /// <returns>Строка с реализацией родительского типа контейнера</returns>
        public virtual string GetContainerDisplayName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Конфигурация контейнера по умолчанию
        /// </summary>
        /// <returns>Конфигурация контейнера по умолчанию</returns>
        public virtual Dictionary<string, string> GetDefaultConfig()
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Загрузка конфигурации контейнера
        /// </summary>
        protected virtual void LoadContainerConfiguration()
        {
        }

        /// <summary>
        /// Событие нажатия кнопки сохранения
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметр события</param>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            // Обработка периода тестирования
            if (this.individualPeriodCheckBox.Checked)
            {
                int periodOut;

                // Only positive whole numbers pass. "0", "-5", "abc", an empty box or a value
                // beyond int range shows the error and nothing is written to СonfigurationData.
                if (!int.TryParse(this.testingDeltaTextBox.Text, out periodOut) || periodOut <= 0)
                {
                    MessageBox.Show(
                        this,
                        @"Неверно задан период тестирования",
                        @"Ошибка",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    return;
                }

                this.СonfigurationData.TestingDeltaMinutes = periodOut;
            }
            else
            {
                this.СonfigurationData.TestingDeltaMinutes = null;
            }

            this.СonfigurationData.Active = this.ActiveCheckBox.Checked;
            this.СonfigurationData.StopTestsOnFirstError = this.stopOnFistErrorCheckBox.Checked;

            // Обработка тестов
            var testList = new List<string>();

            // Stored names are the display text of the list items, in list order.
            foreach (var item in this.addedTestsListBox.Items)
            {
                testList.Add(item.ToString());
            }

            this.СonfigurationData.Tests = testList;

            // If the subclass save throws, the fields written above stay in СonfigurationData. The
            // state is not set to Saved, and the node is not reloaded.
            try
            {
                // Сохраняем конфигурацию
                this.SaveContainerConfiguration();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // This is written after the subclass hook, so it replaces any MonitoringMode value the
            // hook put there. ContainerParams must not be null.
            this.СonfigurationData.ContainerParams["MonitoringMode"] =
                this.rootNode.IsMinimumMode
                    ? MonitoringMode.Min.ToString()
                    : MonitoringMode.Full.ToString();

            // Saved marks the node ready before it is reloaded with the new data and renamed.
            this.UpdateParamsStatus(ParamStateEnum.Saved);

            this.parentNode.LoadTestContainerData(this.СonfigurationData);
            this.parentNode.RefreshName();
        }

        protected virtual void SaveContainerConfiguration()
        {
        }

        /// <summary>
        /// Событие изменения активности контейнера
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметр события</param>
        private void ActiveCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Событие изменения периода тестирования
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметр события</param>
        private void TestingDeltaTextBoxTextChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Событие изменения индивидуального периода тестирования
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметр события</param>
        private void IndividualPeriodCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // Changing the box text here also fires TextChanged, so the state becomes Changed even
            // without the call below.
            this.IndividualPeriodAvailability(this.individualPeriodCheckBox.Checked);
            this.UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Событие изменения остановки тестирования на первом тесте
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметр события</param>
        private void StopOnFistErrorCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Доступность поля индивидуального периода тестирования
        /// </summary>
        /// <param name="availability">Под условием доступности</param>
        private void IndividualPeriodAvailability(bool availability)
        {
            if (availability)
            {
                // Enabling the individual period pre-fills the global default. If the manager
                // holds 15, the box shows "15" until it is edited.
                this.testingDeltaTextBox.Text = this.rootNode.ConfigurationNode.GetManager().TestingDeltaMinutes
                    .ToString();
            }
            else
            {
                this.testingDeltaTextBox.Text = string.Empty;
            }

            this.testingDeltaTextBox.Enabled = availability;
            this.periodLabel.Enabled = availability;
        }

        /// <summary>
        /// Событие нажатия кнопки добавления тестов (test container)
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметр события</param>
        private void AddButtonClick(object sender, EventArgs e)
        {
            // Adding ends by saving the whole form. Requiring a saved state means that save
            // commits only the list change.
            if ((this.paramState == ParamStateEnum.NotSet) || (this.paramState == ParamStateEnum.Changed))
            {
                MessageBox.Show(
                    this,
                    @"Для модификации списка тестов конфигурация должна быть сохранена",
                    @"Ошибка",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return;
            }

            if (this.availableTestListBox.SelectedItem != null)
            {
                var testName = (string)this.availableTestListBox.SelectedItem;

                // The usage counter is incremented first. If that throws, both list boxes are left
                // unchanged.
                try
                {
                    // меняем состояние в листе тестов
                    this.testListNode.IncrementTestUsing(testName);

                    // добавляем в список тестов контейнера
                    this.addedTestsListBox.Items.Add(testName);

                    // удаляем елемент из доступных
                    this.availableTestListBox.Items.Remove(this.availableTestListBox.SelectedItem);
                    // Clearing the selection makes a repeated click do nothing until a new test is
                    // chosen.
                    this.availableTestListBox.SelectedItem = null;

                    this.saveButton.PerformClick();
                }
                catch (KeyNotFoundException)
                {
                    // A missing key means the test is no longer in the test list.
                    MessageBox.Show(
                        this,
                        "Невозможно добавить тест так как он был удалён,\nобновите список тестов",
                        @"Ошибка",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, @"Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Событие нажатия кнопки обновления списка тестов
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметр события</param>
        private void RefreshButtonClick(object sender, EventArgs e)
        {
            this.RefreshAddedTestList();
            this.RefreshAvailableTestList();
        }

        /// <summary>
        /// событие нажатия кнопки удаления тестов
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметр события</param>
        private void DeleteButtonClick(object sender, EventArgs e)
        {
            // Same guard as adding, since removal also ends with a full save.
            if ((this.paramState == ParamStateEnum.NotSet) || (this.paramState == ParamStateEnum.Changed))
            {
                MessageBox.Show(
                    this,
                    @"Для модификации списка тестов конфигурация должна быть сохранена",
                    @"Ошибка",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return;
            }

            var selectedTestName = this.addedTestsListBox.SelectedItem;

            if (selectedTestName != null)
            {
                try
                {
                    // меняем состояние в листе тестов
                    this.testListNode.DecrementTestUsing(selectedTestName.ToString());
                }
                catch (KeyNotFoundException)
                {
                }

                // удаляем из списка
                this.addedTestsListBox.Items.Remove(selectedTestName);


                // Dropping a test also drops it from tracking, so tracking names only tests the
                // container holds.
                if (this.СonfigurationData.TestTrackingConfiguration != null &&
                    this.СonfigurationData.TestTrackingConfiguration.Contains(selectedTestName.ToString()))
                {
                    this.СonfigurationData.TestTrackingConfiguration.Remove(selectedTestName.ToString());

                    MessageBox.Show(
                        this,
                        $"Статус теста [{selectedTestName}] больше не отслеживается, " +
                        $"так как тест был удалён из экземпляра тестирования.",
                        "Предупреждение",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }

                // The removed test reappears among the available ones if it is still ready for
                // this test set and licence.
                this.RefreshAvailableTestList();
                this.saveButton.PerformClick();
            }
        }

        /// <summary>
        /// Событие нажатия на кнопку запуска теста (test Container)
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметр события</param>
        private void StartTestsButtonClick(object sender, EventArgs e)
        {
            // Runs only from a saved state.
            if (this.paramState == ParamStateEnum.NotSet || this.paramState == ParamStateEnum.Changed)
            {
                MessageBox.Show(
                    this,
                    @"Для запуска тестирование необходимо сохранить конфигурацию",
                    @"Тестирование",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return;
            }

            // Tests come from the whole test list for this test set and licence. The container
            // configuration is passed alongside.
            var action = new RunTestAction(
                this.rootNode.TestListNode.GetReadyTestCollection(
                    this.GetTestSet(),
                    this.rootNode.LicenceType),
                this.parentNode.ContainerConfig,
                this);

            action.Run();

            // The results dialog opens only when the run reports success.
            if (action.IsSuccess)
            {
                this.parentNode.SnapIn.Console.ShowDialog(new TestingForm(this.NodeName, action.TestResults));
            }
        }

        /// <summary>
        /// Событие нажатия на кнопку выбора тестов, статус которых отслеживается
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметр события</param>
        private void TrackingTestsButtonClick(object sender, EventArgs e)
        {
            if (this.paramState == ParamStateEnum.NotSet || this.paramState == ParamStateEnum.Changed)
            {
                MessageBox.Show(
                    this,
                    @"Для модификации списка тестов конфигурация должна быть сохранена",
                    @"Ошибка",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return;
            }

            // The dialog offers only the container's saved tests and preselects the current
            // tracking list.
            var selectTrackingTestForm = new SelectTrackingTestForm(
                this.СonfigurationData.Tests,
                this.СonfigurationData.TestTrackingConfiguration ?? new List<string>());

            this.rootNode.SnapIn.Console.ShowDialog(selectTrackingTestForm);

            // The selection is read back unconditionally once the dialog closes, then saved.
            this.СonfigurationData.TestTrackingConfiguration = selectTrackingTestForm.SelectedTestList;

            this.saveButton.PerformClick();
        }

        /// <summary>
        /// Метод вызывается после изменения имени теста в листе тестов
        /// </summary>
        /// <param name="oldName">Старое имя теста</param>
        /// <param name="newName">Новое имя теста</param>
        public void RefreshTestName(string oldName, string newName)
        {
            // The new name goes to the end of the list. СonfigurationData.Tests keeps the old name
            // until the next save.
            if (this.addedTestsListBox.Items.Contains(oldName))
            {
                this.addedTestsListBox.Items.Remove(oldName);
                this.addedTestsListBox.Items.Add(newName);
            }

            this.RefreshAvailableTestList();
        }

        /// <summary>
        /// Очистка счетчиков использования всех тестов ссылающихся на контейнер
        /// </summary>
        public void DeleteAllUsingTestsReferences()
        {
            // Items are not removed here, so a second call decrements the counters again. Names
            // missing from the test list are skipped.
            foreach (var item in this.addedTestsListBox.Items)
            {
                try
                {
                    this.testListNode.DecrementTestUsing(item.ToString());
                }
                catch (KeyNotFoundException)
                {
                }
            }
        }

        /// <summary>
        /// Обновление представления списка доступных тестов
        /// </summary>
        private void RefreshAvailableTestList()
        {
            // Selection is cleared before the items, so no stale selection survives the reload.
            this.availableTestListBox.SelectedItem = null;
            this.availableTestListBox.Items.Clear();

            var testNameList = this.testListNode.GetReadyChildrenNames(
                this.GetTestSet(),
                this.rootNode.LicenceType);

            // Contains uses string equality, so only an exact, case-sensitive name match is
            // hidden.
            foreach (var item in testNameList)
            {
                // если текущего теста нет в списке добавленных to container - добавляем его в список доступных
                if (!this.addedTestsListBox.Items.Contains(item))
                {
                    this.availableTestListBox.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Обновление списка тестов контейнера
        /// </summary>
        private void RefreshAddedTestList()
        {
            this.addedTestsListBox.SelectedItem = null;
            this.addedTestsListBox.Items.Clear();

            // An empty list leaves the box empty. A null Tests list throws here.
            if (this.СonfigurationData.Tests.Count != 0)
            {
                foreach (var item in this.СonfigurationData.Tests)
                {
                    this.addedTestsListBox.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Обновление состояния параметров контейнера
        /// </summary>
        /// <param name="state"><see cref="ParamStateEnum"/> состояние</param>
        protected void UpdateParamsStatus(ParamStateEnum state)
        {
            // The state is stored before the switch because UpdateNodeStatus reads the field, not
            // the argument.
            this.paramState = state;

            switch (this.paramState)
            {
                case ParamStateEnum.Default:
                    this.statusLabel.Text = @"";
                    // Default and Saved show the ready icon, while Changed and NotSet show the
                    // not-ready icon, in both the normal and selected image.
                    this.parentFormView.ScopeNode.ImageIndex = (int)ImageType.ProfileReady;
                    this.parentFormView.ScopeNode.SelectedImageIndex = (int)ImageType.ProfileReady;
                    break;
                case ParamStateEnum.Saved:
                    this.statusLabel.Text = @"Изменения сохранены";
                    this.parentFormView.ScopeNode.ImageIndex = (int)ImageType.ProfileReady;
                    this.parentFormView.ScopeNode.SelectedImageIndex = (int)ImageType.ProfileReady;
                    break;
                case ParamStateEnum.Changed:
                    this.statusLabel.Text = @"Изменено";
                    this.parentFormView.ScopeNode.ImageIndex = (int)ImageType.ProfileNotReady;
                    this.parentFormView.ScopeNode.SelectedImageIndex = (int)ImageType.ProfileNotReady;
                    break;
                case ParamStateEnum.NotSet:
                    this.statusLabel.Text = @"Параметры не заданы";
                    this.parentFormView.ScopeNode.ImageIndex = (int)ImageType.ProfileNotReady;
                    this.parentFormView.ScopeNode.SelectedImageIndex = (int)ImageType.ProfileNotReady;
                    break;
            }

            this.UpdateNodeStatus();
        }

        /// <summary>
        /// Обновление статуса готовности контейнера
        /// </summary>
        private void UpdateNodeStatus()
        {
            // The node counts as ready only in Default or Saved. This matches the states the add,
            // delete, run and tracking buttons accept.
            if (this.paramState == ParamStateEnum.Default || this.paramState == ParamStateEnum.Saved)
            {
                this.parentNode.ChangeReadyStatus(true);
            }
            else
            {
                this.parentNode.ChangeReadyStatus(false);
            }
        }
    }
}
