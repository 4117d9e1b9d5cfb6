/*
 * Watches one Windows performance counter in the background and fails the test when the average of
 * its recent readings crosses a configured threshold. The same class also serves as the WinForms
 * editor for those settings. The parameterized constructor reads category, instance, counter,
 * threshold, comparison operator, poll period and sample count from the test configuration. Init
 * then starts a BackgroundWorker whose loop feeds readings into a fixed-size Accumulator until the
 * token is cancelled, and Test first reports any exception the loop recorded, then compares the
 * Accumulator's average with the threshold. The parameterless constructor builds the editor:
 * LoadData fills the lists and restores saved values, the selection handlers cascade category to
 * instance to counter, and SaveButtonClick validates the input and hands a new TestConfiguration
 * to the scope node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using Microsoft.ManagementConsole;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class PerfomanceCounterTest : TestBase
    {
        #region Public constructors

        /// <summary>
        /// Reads every parameter by the key constants at the bottom of the class, which are the
        /// same keys SaveButtonClick writes. A missing or malformed value stops construction with
        /// an exception.
        /// </summary>
        public PerfomanceCounterTest(TestContainerConfiguration configSettings,
            TestConfiguration testConfiguration) :
            base(configSettings, testConfiguration)
        {
            GetStringValueFromConfig(testConfiguration, ParamCounterCategoryStringName, out categoryName);

            GetStringValueFromConfig(testConfiguration, ParamCounterInstanceStringName, out instanceName);

            GetStringValueFromConfig(testConfiguration, ParamCounterNameStringName, out counterName);

            GetStringValueFromConfig(testConfiguration, ParamErrorLevelStringName, out var errorLevelStr);
            // float.Parse uses the current culture, so the decimal separator in the stored text
            // must match it, as it does when the editor's float.TryParse accepted it on the same
            // machine.
            errorLevel = float.Parse(errorLevelStr);

            GetStringValueFromConfig(testConfiguration, ParamErrorLevelTypeStringName, out var errorLevelTypeStr);
            // Only the two operator strings the editor offers are accepted; ">" maps to Greater
            // and "<" to Less.
            switch (errorLevelTypeStr)
            {
                case ">":
                    errorLevelType = ErrorLevelType.Greater;
                    break;
                case "<":
                    errorLevelType = ErrorLevelType.Less;
                    break;
                default:
                    throw new Exception($"Unknown operator [{errorLevelTypeStr}]");
            }

            // Poll interval in seconds; DoWork waits this long between readings.
            GetIntValueFromConfig(testConfiguration, ParamPeriodStringName, out workerPeriod);

            GetIntValueFromConfig(testConfiguration, ParamSamplesCountStringName, out var samplesCount);
            // The sample count sizes the ring buffer, so 5 means Test judges the mean of the last
            // 5 readings. The editor only saves values of at least 1.
            accumulator = new Accumulator(samplesCount);
        }

        /// <summary>
        /// Builds only the editor controls; the monitoring fields such as the accumulator, counter
        /// names and period stay at their defaults here.
        /// </summary>
        public PerfomanceCounterTest()
        {
            InitializeComponent();
        }


        #endregion

        #region Public methods

        /// <summary>
        /// Must run before Test, which reads innerExceptionList and the accumulator that the worker
        /// fills. Each call creates a new token source and exception list.
        /// </summary>
        public override void Init()
        {
            cancellationTokenSource = new CancellationTokenSource();
            innerExceptionList = new List<Exception>();

            worker = new BackgroundWorker();
            // The lambda reads cancellationTokenSource.Token when DoWork starts on the worker
            // thread, so it picks up the source created just above.
            worker.DoWork += (sender, e) => DoWork(sender, e, cancellationTokenSource.Token);
            // Returns at once; DoWork runs on a thread-pool thread until the token is cancelled or
            // an exception ends it.
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Errors from the worker take precedence over the threshold check. They are moved into
        /// ExceptionList and cleared, so each one is reported by one call only.
        /// </summary>
        public override void Test()
        {
            if (innerExceptionList.Count != 0)
            {
                ExceptionList.AddRange(innerExceptionList);
                innerExceptionList.Clear();
                Result.Completed = false;
                return;
            }

            // Before any sample exists the average is 0. With ">" and a threshold of 80 an early
            // call therefore passes, while with "<" and a threshold of 10 it fails.
            var average = accumulator.Average;
            switch (errorLevelType)
            {
                case ErrorLevelType.Greater:
                {
                    // The comparison is strict: an average exactly equal to the threshold passes.
                    if (average > errorLevel)
                    {
                        ExceptionList.Add(new Exception(string.Format(Resources.ErrorLevelExceededUpper, average, counterName, errorLevel)));
                        Result.Completed = false;
                        return;
                    }

                    break;
                }

                case ErrorLevelType.Less:
                {
                    if (accumulator.Average < errorLevel)
                    {
                        ExceptionList.Add(new Exception(string.Format(Resources.ErrorLevelExceededLower, average, counterName, errorLevel)));
                        Result.Completed = false;
                        return;
                    }

                    break;
                }

                // Catches any enum value other than the two handled above. Result is marked
                // incomplete before the exception propagates to the caller.
                default:
                    Result.Completed = false;
                    throw new Exception($"Unknown operator [{errorLevelType}]");
            }

            // Reached only when the average stays on the allowed side of the threshold.
            Result.Completed = true;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Cancelling the token wakes DoWork's wait and ends its loop. BackgroundWorker's
        /// WorkerSupportsCancellation is false unless set, and it is not set here, so the token is
        /// what stops the polling. The null-conditionals cover editor instances on which Init never
        /// ran.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            cancellationTokenSource?.Cancel();
            if (worker?.WorkerSupportsCancellation ?? false)
            {
                worker?.CancelAsync();
            }

            base.Dispose(disposing);
        }

        public override bool MinModeSupported()
        {
            return true;
        }

        /// <summary>
        /// Fills the editor in a fixed order: the category list comes first, because selecting a
        /// category runs CategoryComboBoxSelectedIndexChanged, which fills the instance list. That
        /// in turn fills the counter list, so saved instance and counter values can only be
        /// selected after their category is.
        /// </summary>
        public override void LoadData()
        {
            categoryComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            categoryComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;

            testDescriptionTextBox.Text = friendlyDescription;

            // The scope node behind the MMC view holds the stored test configuration that this
            // editor reads and writes.
            var scopeNode = (ITestNode) ((View)ParentFormView).ScopeNode;

            var categories = PerformanceCounterCategory.GetCategories();
            // Categories are wrapped so the combo shows CategoryName through ToString while
            // keeping the category object for instance lookup. They are then sorted by that name
            // with an ordinal comparison.
            CategoryDescription[] result = categories.ToList().ConvertAll(x => new CategoryDescription(x)).ToArray();
            Array.Sort(result,
                (x, y) => string.Compare(x.ToString(), y.ToString(), StringComparison.Ordinal));
            categoryComboBox.Items.AddRange(result);
            // With no categories nothing is selected, and the instance and counter lists stay
            // empty.
            if (categories.Length != 0)
            {
                categoryComboBox.SelectedIndex = 0;
            }

            errorLevelTypeComboBox.Items.Add(">");
            errorLevelTypeComboBox.Items.Add("<");
            // ">" is listed first, so a test with no saved operator defaults to Greater.
            errorLevelTypeComboBox.SelectedIndex = 0;

            var configData = scopeNode.GetTestData();
            // An empty parameter set means the test was never saved. The defaults chosen above
            // stay, and the status shows the parameters as incomplete.
            if (configData.TestParams.Count != 0)
            {
                if (TryGetStringValueFromConfig(configData, ParamCounterCategoryStringName, out var category))
                {
                    // If the saved category is no longer present, FirstOrDefault yields null and
                    // the combo ends with no selection.
                    categoryComboBox.SelectedItem = categoryComboBox.Items.OfType<CategoryDescription>()
                        .FirstOrDefault(item => item.Category.CategoryName == category);
                }

                if (TryGetStringValueFromConfig(configData, ParamCounterInstanceStringName, out var instance))
                {
                    // The instance combo holds plain strings, so the saved string is assigned as
                    // is.
                    instanceComboBox.SelectedItem = instance;
                }

                if (TryGetStringValueFromConfig(configData, ParamCounterNameStringName, out var counter))
                {
                    // The counter combo holds CounterDescription wrappers, so the saved name is
                    // matched against each wrapper's CounterName.
                    counterComboBox.SelectedItem = counterComboBox.Items.OfType<CounterDescription>()
                        .FirstOrDefault(item => item.Counter.CounterName == counter);
                }

                if (TryGetStringValueFromConfig(configData, ParamErrorLevelStringName, out var errorLevel))
                {
                    errorLevelTextBox.Text = errorLevel;
                }

                if (TryGetStringValueFromConfig(configData, ParamErrorLevelTypeStringName, out string errorLevelType))
                {
                    errorLevelTypeComboBox.SelectedItem = errorLevelType;
                }

                if (TryGetStringValueFromConfig(configData, ParamPeriodStringName, out string period))
                {
                    periodTextBox.Text = period;
                }

                if (TryGetStringValueFromConfig(configData, ParamSamplesCountStringName, out string samplesCount))
                {
                    samplesCountTextBox.Text = samplesCount;
                }

                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }

        /// <summary>
        /// The flags are combined bitwise, so the test is available under any of these six licence
        /// types.
        /// </summary>
        public override LicenceTestType GetLicence()
            => LicenceTestType.Dss |
               LicenceTestType.CaRa |
               LicenceTestType.CaCa |
               LicenceTestType.Tsp |
               LicenceTestType.Ocsp |
               LicenceTestType.Svs;

        public override TestSetType GetTestSet()
        {
            return TestSetType.General;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Runs on the worker thread. It opens the counter once and reads it every workerPeriod
        /// seconds. For counters computed from two samples the first NextValue returns 0, and that
        /// 0 enters the average like any other reading.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e, CancellationToken token)
        {
            try
            {
                var counter = new PerformanceCounter(categoryName, counterName, instanceName);

                while (!token.IsCancellationRequested)
                {
                    accumulator.Add(counter.NextValue());
                    // Waiting on the token's handle sleeps for the period but returns at once on
                    // cancellation. With a period of 5, a reading is taken roughly every 5 seconds
                    // plus read time.
                    token.WaitHandle.WaitOne(TimeSpan.FromSeconds(workerPeriod));
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as an unknown category or counter name, ends the loop for
                // good. The exception is kept for the next Test call to report.
                innerExceptionList.Add(ex);
            }
        }

        #endregion

        #region Private Windows Form Designer generated code

        /// <summary>
        /// Designer-built layout of the editor: labels, the three cascading combos, the threshold,
        /// operator, sample and period inputs, two help buttons and the save button, each with its
        /// event handler wired.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.categoryComboBox = new System.Windows.Forms.ComboBox();
            this.counterComboBox = new System.Windows.Forms.ComboBox();
            this.instanceComboBox = new System.Windows.Forms.ComboBox();
            this.categoryLabel = new System.Windows.Forms.Label();
            this.instanceLabel = new System.Windows.Forms.Label();
            this.counterLabel = new System.Windows.Forms.Label();
            this.errorLevelTextBox = new System.Windows.Forms.TextBox();
            this.errorLevelLabel = new System.Windows.Forms.Label();
            this.errorLevelTypeComboBox = new System.Windows.Forms.ComboBox();
            this.samplesCountLabel = new System.Windows.Forms.Label();
            this.samplesCountTextBox = new System.Windows.Forms.TextBox();
            this.periodLabel = new System.Windows.Forms.Label();
            this.periodTextBox = new System.Windows.Forms.TextBox();
            this.infoCounterTextBox = new System.Windows.Forms.TextBox();
            this.infoSecondsTextBox = new System.Windows.Forms.TextBox();
            this.CategoryHelpButton = new System.Windows.Forms.Button();
            this.CounterHelpButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(318, 10);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(459, 349);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 8;
            this.saveButton.Text = "Сохранить";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.SaveButtonClick);
            // 
            // testTypeLabel
            // 
            this.testTypeLabel.AutoSize = true;
            this.testTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.testTypeLabel.Location = new System.Drawing.Point(17, 10);
            this.testTypeLabel.Name = "testTypeLabel";
            this.testTypeLabel.Size = new System.Drawing.Size(27, 13);
            this.testTypeLabel.TabIndex = 7;
            this.testTypeLabel.Text = "тип";
            // 
            // testDescriptionTextBox
            // 
            this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.testDescriptionTextBox.Location = new System.Drawing.Point(152, 45);
            this.testDescriptionTextBox.Multiline = true;
            this.testDescriptionTextBox.Name = "testDescriptionTextBox";
            this.testDescriptionTextBox.ReadOnly = true;
            this.testDescriptionTextBox.Size = new System.Drawing.Size(382, 98);
            this.testDescriptionTextBox.TabIndex = 13;
            // 
            // testDescriptionLabel
            // 
            this.testDescriptionLabel.AutoSize = true;
            this.testDescriptionLabel.Location = new System.Drawing.Point(17, 42);
            this.testDescriptionLabel.Name = "testDescriptionLabel";
            this.testDescriptionLabel.Size = new System.Drawing.Size(57, 13);
            this.testDescriptionLabel.TabIndex = 12;
            this.testDescriptionLabel.Text = "Описание";
            // 
            // categoryComboBox
            // 
            this.categoryComboBox.FormattingEnabled = true;
            this.categoryComboBox.Location = new System.Drawing.Point(25, 161);
            this.categoryComboBox.Name = "categoryComboBox";
            this.categoryComboBox.Size = new System.Drawing.Size(351, 21);
            this.categoryComboBox.TabIndex = 14;
            this.categoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoryComboBoxSelectedIndexChanged);
            // 
            // counterComboBox
            // 
            this.counterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.counterComboBox.FormattingEnabled = true;
            this.counterComboBox.Location = new System.Drawing.Point(25, 241);
            this.counterComboBox.Name = "counterComboBox";
            this.counterComboBox.Size = new System.Drawing.Size(351, 21);
            this.counterComboBox.TabIndex = 15;
            this.counterComboBox.SelectedIndexChanged += new System.EventHandler(this.CounterComboBoxSelectedIndexChanged);
            // 
            // instanceComboBox
            // 
            this.instanceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.instanceComboBox.FormattingEnabled = true;
            this.instanceComboBox.Location = new System.Drawing.Point(25, 201);
            this.instanceComboBox.Name = "instanceComboBox";
            this.instanceComboBox.Size = new System.Drawing.Size(351, 21);
            this.instanceComboBox.TabIndex = 16;
            this.instanceComboBox.SelectedIndexChanged += new System.EventHandler(this.InstanceComboBoxSelectedIndexChanged);
            // 
            // categoryLabel
            // 
            this.categoryLabel.AutoSize = true;
            this.categoryLabel.Location = new System.Drawing.Point(22, 145);
            this.categoryLabel.Name = "categoryLabel";
            this.categoryLabel.Size = new System.Drawing.Size(108, 13);
            this.categoryLabel.TabIndex = 17;
            this.categoryLabel.Text = "Категория счётчика";
            // 
            // instanceLabel
            // 
            this.instanceLabel.AutoSize = true;
            this.instanceLabel.Location = new System.Drawing.Point(22, 185);
            this.instanceLabel.Name = "instanceLabel";
            this.instanceLabel.Size = new System.Drawing.Size(93, 13);
            this.instanceLabel.TabIndex = 18;
            this.instanceLabel.Text = "Объект счётчика";
            // 
            // counterLabel
            // 
            this.counterLabel.AutoSize = true;
            this.counterLabel.Location = new System.Drawing.Point(22, 225);
            this.counterLabel.Name = "counterLabel";
            this.counterLabel.Size = new System.Drawing.Size(77, 13);
            this.counterLabel.TabIndex = 19;
            this.counterLabel.Text = "Имя счётчика";
            // 
            // errorLevelTextBox
            // 
            this.errorLevelTextBox.Location = new System.Drawing.Point(217, 275);
            this.errorLevelTextBox.Name = "errorLevelTextBox";
            this.errorLevelTextBox.Size = new System.Drawing.Size(159, 20);
            this.errorLevelTextBox.TabIndex = 20;
            this.errorLevelTextBox.TextChanged += new System.EventHandler(this.ErrorLevelTextBoxTextChanged);
            // 
            // errorLevelLabel
            // 
            this.errorLevelLabel.AutoSize = true;
            this.errorLevelLabel.Location = new System.Drawing.Point(22, 274);
            this.errorLevelLabel.Name = "errorLevelLabel";
            this.errorLevelLabel.Size = new System.Drawing.Size(122, 13);
            this.errorLevelLabel.TabIndex = 21;
            this.errorLevelLabel.Text = "Критическое значение";
            // 
            // errorLevelTypeComboBox
            // 
            this.errorLevelTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.errorLevelTypeComboBox.FormattingEnabled = true;
            this.errorLevelTypeComboBox.Location = new System.Drawing.Point(169, 274);
            this.errorLevelTypeComboBox.Name = "errorLevelTypeComboBox";
            this.errorLevelTypeComboBox.Size = new System.Drawing.Size(42, 21);
            this.errorLevelTypeComboBox.TabIndex = 23;
            this.errorLevelTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.ErrorLevelTypeComboBoxSelectedIndexChanged);
            // 
            // samplesCountLabel
            // 
            this.samplesCountLabel.AutoSize = true;
            this.samplesCountLabel.Location = new System.Drawing.Point(22, 301);
            this.samplesCountLabel.Name = "samplesCountLabel";
            this.samplesCountLabel.Size = new System.Drawing.Size(112, 13);
            this.samplesCountLabel.TabIndex = 24;
            this.samplesCountLabel.Text = "Усреднять значения";
            // 
            // samplesCountTextBox
            // 
            this.samplesCountTextBox.Location = new System.Drawing.Point(169, 300);
            this.samplesCountTextBox.Name = "samplesCountTextBox";
            this.samplesCountTextBox.Size = new System.Drawing.Size(154, 20);
            this.samplesCountTextBox.TabIndex = 25;
            this.samplesCountTextBox.TextChanged += new System.EventHandler(this.SamplesCountTextBoxTextChanged);
            // 
            // periodLabel
            // 
            this.periodLabel.AutoSize = true;
            this.periodLabel.Location = new System.Drawing.Point(22, 327);
            this.periodLabel.Name = "periodLabel";
            this.periodLabel.Size = new System.Drawing.Size(132, 13);
            this.periodLabel.TabIndex = 26;
            this.periodLabel.Text = "Период опроса счётчика";
            // 
            // periodTextBox
            // 
            this.periodTextBox.Location = new System.Drawing.Point(169, 326);
            this.periodTextBox.Name = "periodTextBox";
            this.periodTextBox.Size = new System.Drawing.Size(154, 20);
            this.periodTextBox.TabIndex = 27;
            this.periodTextBox.TextChanged += new System.EventHandler(this.PeriodTextBoxTextChanged);
            // 
            // infoCounterTextBox
            // 
            this.infoCounterTextBox.Enabled = false;
            this.infoCounterTextBox.Location = new System.Drawing.Point(321, 300);
            this.infoCounterTextBox.Name = "infoCounterTextBox";
            this.infoCounterTextBox.Size = new System.Drawing.Size(55, 20);
            this.infoCounterTextBox.TabIndex = 28;
            this.infoCounterTextBox.Text = "запусков";
            // 
            // infoSecondsTextBox
            // 
            this.infoSecondsTextBox.Enabled = false;
            this.infoSecondsTextBox.Location = new System.Drawing.Point(321, 326);
            this.infoSecondsTextBox.Name = "infoSecondsTextBox";
            this.infoSecondsTextBox.Size = new System.Drawing.Size(55, 20);
            this.infoSecondsTextBox.TabIndex = 29;
            this.infoSecondsTextBox.Text = "секунд";
            // 
            // CategoryHelpButton
            // 
            this.CategoryHelpButton.Location = new System.Drawing.Point(382, 161);
            this.CategoryHelpButton.Name = "CategoryHelpButton";
            this.CategoryHelpButton.Size = new System.Drawing.Size(20, 21);
            this.CategoryHelpButton.TabIndex = 30;
            this.CategoryHelpButton.Text = "?";
            this.CategoryHelpButton.UseVisualStyleBackColor = true;
            this.CategoryHelpButton.Click += new System.EventHandler(this.CategoryHelpButtonClick);
            // 
            // CounterHelpButton
            // 
            this.CounterHelpButton.Location = new System.Drawing.Point(382, 241);
            this.CounterHelpButton.Name = "CounterHelpButton";
            this.CounterHelpButton.Size = new System.Drawing.Size(20, 21);
            this.CounterHelpButton.TabIndex = 31;
            this.CounterHelpButton.Text = "?";
            this.CounterHelpButton.UseVisualStyleBackColor = true;
            this.CounterHelpButton.Click += new System.EventHandler(this.CounterHelpButtonClick);
            // 
            // PerfomanceCounterTest
            // 
            this.Controls.Add(this.CounterHelpButton);
            this.Controls.Add(this.CategoryHelpButton);
            this.Controls.Add(this.infoSecondsTextBox);
            this.Controls.Add(this.infoCounterTextBox);
            this.Controls.Add(this.periodTextBox);
            this.Controls.Add(this.periodLabel);
            this.Controls.Add(this.samplesCountTextBox);
            this.Controls.Add(this.samplesCountLabel);
            this.Controls.Add(this.errorLevelTypeComboBox);
            this.Controls.Add(this.errorLevelLabel);
            this.Controls.Add(this.errorLevelTextBox);
            this.Controls.Add(this.counterLabel);
            this.Controls.Add(this.instanceLabel);
            this.Controls.Add(this.categoryLabel);
            this.Controls.Add(this.instanceComboBox);
            this.Controls.Add(this.counterComboBox);
            this.Controls.Add(this.categoryComboBox);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "PerfomanceCounterTest";
            this.Size = new System.Drawing.Size(560, 397);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Validates the inputs before anything is stored: sample count and period must be integers
        /// of at least 1, and the threshold must parse as a float (negative values included). On
        /// the first failure a message box names the offending field and the method returns without
        /// saving.
        /// </summary>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            var scopeNode = (ITestNode)((View)ParentFormView).ScopeNode;
            if (!int.TryParse(samplesCountTextBox.Text, out var samplesCount) || samplesCount < 1)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(Resources.InvalidParamValue, samplesCountLabel.Text, 1, float.MaxValue), Resources.ErrorMessageBoxTitle,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }

            if (!int.TryParse(periodTextBox.Text, out var workerPeriod) || workerPeriod < 1)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(Resources.InvalidParamValue, periodLabel.Text, 1, float.MaxValue), Resources.ErrorMessageBoxTitle,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }

            if (!float.TryParse(this.errorLevelTextBox.Text, out var errorLevel))
            {
                System.Windows.Forms.MessageBox.Show(string.Format(Resources.InvalidParamValue, errorLevelLabel.Text, 0, float.MaxValue), Resources.ErrorMessageBoxTitle,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }

            // The category combo is the only editable one, so its typed text is checked against
            // the listed names. The comparison is exact and case-sensitive. Instance and counter
            // come from fixed lists and are not checked.
            if (!categoryComboBox.Items.OfType<CategoryDescription>().Any(desc => desc.Category.CategoryName == categoryComboBox.Text))
            {
                System.Windows.Forms.MessageBox.Show(Resources.WrongCounterCategory, Resources.ErrorMessageBoxTitle,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }

            TestConfiguration config = new TestConfiguration();
            config.TestName = scopeNode.GetName();
            config.TestType = GetConfigurationTypeName();
            // Values are stored as the raw control text under the same keys the constructor reads
            // back.
            config.TestParams.Add(ParamCounterCategoryStringName, categoryComboBox.Text);
            config.TestParams.Add(ParamCounterInstanceStringName, instanceComboBox.Text);
            config.TestParams.Add(ParamCounterNameStringName, counterComboBox.Text);
            config.TestParams.Add(ParamErrorLevelStringName, errorLevelTextBox.Text);
            config.TestParams.Add(ParamErrorLevelTypeStringName, errorLevelTypeComboBox.Text);
            config.TestParams.Add(ParamPeriodStringName, periodTextBox.Text);
            config.TestParams.Add(ParamSamplesCountStringName, samplesCountTextBox.Text);

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);
            // Hands the new configuration to the scope node; the status label already shows Saved
            // at this point.
            scopeNode.LoadTestData(config);
        }

        /// <summary>
        /// Refills the instance list for the newly selected category. Setting SelectedIndex
        /// afterwards fires InstanceComboBoxSelectedIndexChanged, which refills the counter list.
        /// </summary>
        private void CategoryComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (categoryComboBox.SelectedItem == null)
            {
                return;
            }

            // Instances are sorted with the default string comparer, while categories and counters
            // use an ordinal sort.
            List<string> instances = ((CategoryDescription)categoryComboBox.SelectedItem).Category.GetInstanceNames().ToList();
            instances.Sort();
            instanceComboBox.Items.Clear();
            instanceComboBox.Items.AddRange(instances.ToArray());
            if (instances.Count != 0)
            {
                instanceComboBox.SelectedIndex = 0;
            }
            else
            {
                // A category without instance names gets a single empty entry. This keeps an item
                // selectable, so the counter lookup runs with an empty instance name.
                instanceComboBox.Items.Add(string.Empty);
                instanceComboBox.SelectedIndex = 0;
            }

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Lists the counters of the selected category for the selected instance, wrapped and
        /// sorted by counter name.
        /// </summary>
        private void InstanceComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (categoryComboBox.SelectedItem == null)
            {
                return;
            }

            PerformanceCounterCategory category = ((CategoryDescription)categoryComboBox.SelectedItem).Category;
            var instance = (string)instanceComboBox.SelectedItem;
            PerformanceCounter[] counters = category.GetCounters(instance);
            counterComboBox.Items.Clear();
            List<CounterDescription> counterDescriptions = counters.ToList().ConvertAll(x => new CounterDescription(x));
            counterDescriptions.Sort((x, y) => string.Compare(x.ToString(), y.ToString(), StringComparison.Ordinal));
            counterComboBox.Items.AddRange(counterDescriptions.ToArray());
            if (counters.Length != 0)
            {
                counterComboBox.SelectedIndex = 0;
            }
            else
            {
                // With no counters the list stays empty and the shown text is cleared.
                counterComboBox.Text = string.Empty;
            }

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// This handler and the ones below it only mark the parameters as Changed in the status
        /// label whenever an input is edited.
        /// </summary>
        private void CounterComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void ErrorLevelTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void ErrorLevelTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void SamplesCountTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void PeriodTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// If nothing is selected, reading Category on the null item throws. The catch turns that,
        /// or any failure reading the help text, into a fixed message box.
        /// </summary>
        private void CategoryHelpButtonClick(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.MessageBox.Show(((CategoryDescription)categoryComboBox.SelectedItem).Category.CategoryHelp,
                    "Info", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("Нет данных", "Info", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Same fallback as the category help button, applied to the selected counter's
        /// CounterHelp.
        /// </summary>
        private void CounterHelpButtonClick(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.MessageBox.Show(((CounterDescription)counterComboBox.SelectedItem).Counter.CounterHelp,
                    "Info", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("Нет данных", "Info", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information);
            }
        }
        #endregion

        #region Private types

        /// <summary>
        /// Lets the combo display the category name while keeping the category object, which the
        /// selection handlers use to list instances and counters.
        /// </summary>
        private class CategoryDescription
        {
            public PerformanceCounterCategory Category { get; }

            public CategoryDescription(PerformanceCounterCategory category)
            {
                Category = category;
            }

            public override string ToString()
            {
                return Category.CategoryName;
            }
        }

        private class CounterDescription
        {
            public PerformanceCounter Counter { get; }

            public CounterDescription(PerformanceCounter counter)
            {
                Counter = counter;
            }

            public override string ToString()
            {
                return Counter.CounterName;
            }
        }

        /// <summary>
        /// Ring buffer holding the last N readings. For size 3: adding 10 and 20 gives an average
        /// of 15; adding 30 fills it, giving 20; adding 40 overwrites slot 0, leaving 40, 20, 30
        /// with an average of 30.
        /// </summary>
        private class Accumulator
        {
            private bool isFullyInitialized;
            private int currentCounter;
            private readonly float[] innerValues;

            public float Average
            {
                get
                {
                    if (isFullyInitialized)
                    {
                        return innerValues.Average();
                    }

                    // Until the buffer has wrapped once, only the filled prefix is averaged; with
                    // no readings the average is 0.
                    return currentCounter == 0 ? 0 : innerValues.Take(currentCounter).Average();
                }
            }

            public Accumulator(int size)
            {
                this.innerValues = new float[size];
            }

            public void Add(float value)
            {
                // currentCounter keeps growing past the length; the modulo picks the slot to
                // overwrite, always replacing the oldest reading.
                innerValues[currentCounter % innerValues.Length] = value;
                ++currentCounter;
                // Set once, on the first wrap, and never cleared afterwards, so from then on the
                // whole array is averaged.
                if (currentCounter == innerValues.Length)
                {
                    isFullyInitialized = true;
                }
            }
        }

        private enum ErrorLevelType
        {
            Greater,
            Less,
        }
        #endregion

        /// <summary>
        /// Parameter keys shared by the constructor, LoadData and SaveButtonClick. Changing one
        /// stops previously saved configurations from being read.
        /// </summary>
        private const string ParamCounterCategoryStringName = "Category";
        private const string ParamCounterInstanceStringName = "Instance";
        private const string ParamCounterNameStringName = "Counter";
        private const string ParamErrorLevelStringName = "ErrorLevel";
        private const string ParamErrorLevelTypeStringName = "ErrorLevelType";
        private const string ParamSamplesCountStringName = "SamplesCount";
        private const string ParamPeriodStringName = "Period";
        private readonly string categoryName;
        private readonly string instanceName;
        private readonly string counterName;
        private CancellationTokenSource cancellationTokenSource;
        private BackgroundWorker worker;
        /// <summary>
        /// Returned by GetTestDisplayName and shown in testTypeLabel by LoadData.
        /// </summary>
        private readonly string displayName = "Мониторинг счётчика производительности";
        private readonly string friendlyDescription = Resources.PerfomanceCounterTestDescription;
        private readonly float errorLevel;
        private readonly ErrorLevelType errorLevelType;
        /// <summary>
        /// Written by DoWork on the worker thread, drained by Test, and replaced on each Init.
        /// </summary>
        private List<Exception> innerExceptionList;
        private readonly int workerPeriod;
        /// <summary>
        /// Shared between DoWork, which adds readings, and Test, which reads the average.
        /// </summary>
        private readonly Accumulator accumulator;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label testDescriptionLabel;
        private System.Windows.Forms.TextBox testDescriptionTextBox;
        private System.Windows.Forms.Label testTypeLabel;
        private System.Windows.Forms.ComboBox categoryComboBox;
        private System.Windows.Forms.ComboBox counterComboBox;
        private System.Windows.Forms.ComboBox instanceComboBox;
        private System.Windows.Forms.Label categoryLabel;
        private System.Windows.Forms.Label instanceLabel;
        private System.Windows.Forms.Label counterLabel;
        private System.Windows.Forms.TextBox errorLevelTextBox;
        private System.Windows.Forms.Label errorLevelLabel;
        private System.Windows.Forms.ComboBox errorLevelTypeComboBox;
        private System.Windows.Forms.Label samplesCountLabel;
        private System.Windows.Forms.TextBox samplesCountTextBox;
        private System.Windows.Forms.Label periodLabel;
        private System.Windows.Forms.TextBox periodTextBox;
        private System.Windows.Forms.TextBox infoCounterTextBox;
        private System.Windows.Forms.TextBox infoSecondsTextBox;
        private System.Windows.Forms.Button CategoryHelpButton;
        private System.Windows.Forms.Button CounterHelpButton;
    }
}
