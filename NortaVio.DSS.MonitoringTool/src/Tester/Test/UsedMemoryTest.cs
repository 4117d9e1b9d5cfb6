/*
 * Warns when the share of physical memory in use exceeds a configured percentage; the same class
 * is also the panel for editing that percentage. The configuring constructor reads
 * 'WarningPercentage', Init does nothing, and Test samples available and total memory through
 * ComputerInfo and compares the used share against the limit. The parameterless constructor builds
 * the controls, LoadData shows the saved value, and SaveButtonClick accepts only values from 1 to
 * 100 before passing a new configuration to the scope node.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using System;
using System.Drawing;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using Microsoft.VisualBasic.Devices;
using MView = Microsoft.ManagementConsole.View;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class UsedMemoryTest
        : TestBase
    {
        #region Fields

        private const string ParamStringName = "WarningPercentage";

        private TextBox persentageTextBox;
        private Label percentageLabel;
        private Button saveButton;
        private Label statusLabel;
        private Label testDescriptionLabel;
        private TextBox testDescriptionTextBox;
        private Label testTypeLabel;
        /// <summary>
        /// A disabled box that only shows a percent sign beside the input.
        /// </summary>
        private TextBox decorationPersentageTextBox;

        private readonly string displayName = "Проверка используемой оперативной памяти";

        /// <summary>
        /// Only the parameterless designer instance keeps -1, since the out argument in the
        /// configuring constructor is always assigned.
        /// </summary>
        private readonly int warningPercentage = -1;

        private readonly string friendlyDescription = Properties.Resources.UsedMemoryTestDescription;

        #endregion

        public UsedMemoryTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
            GetIntValueFromConfig(testConfiguration, ParamStringName, out warningPercentage);
        }

        public UsedMemoryTest()
        {
            InitializeComponent();
        }

        #region ITest implementation

        public override void Init()
        {
            // pass
        }

        public override void Test()
        {
            try
            {
                ComputerInfo myComputerInfo = new ComputerInfo();

                ulong availablePhysicalMemory = myComputerInfo.AvailablePhysicalMemory;
                ulong totalPhysicalMemory = myComputerInfo.TotalPhysicalMemory;

                // With 2 GiB available out of 8 GiB, this gives (1 - 0.25) * 100 = 75 percent
                // used. The double cast prevents integer division, which would give 0 for any
                // ratio below 1.
                double percentageOfMemoryUsed = (1 - (double)availablePhysicalMemory / totalPhysicalMemory) * 100;

                // The comparison is strict, so with a limit of 75, exactly 75.0 passes and 75.1
                // warns; returning early leaves Completed unset.
                if (percentageOfMemoryUsed > warningPercentage)
                {
                    // The used share is shown with one decimal place, and free memory is shown in
                    // MiB by integer division of bytes, so 2147483648 / 1048576 = 2048.
                    ExceptionList.Add(new Exception(string.Format(Properties.Resources.UsedMemoryTestError, string.Format("{0:N1}", percentageOfMemoryUsed), availablePhysicalMemory / (1024*1024))));
                    
                    return;
                }

                Result.Completed = true;
            }
            catch (Exception ex)
            {
                ExceptionList.Add(new Exception(string.Format(Properties.Resources.TestUsedMemoryTestLogError, ex.Message)));
            }
        }

        #endregion

        #region BaseClass override

        public override bool MinModeSupported()
        {
            return true;
        }

        #region View implementation

        public override void LoadData()
        {
            testDescriptionTextBox.Text = friendlyDescription;

            TestConfiguration testConfiguration = ((ITestNode) ((MView) ParentFormView).ScopeNode).GetTestData();

            // With no saved parameters the box is cleared and the status is marked incomplete. A
            // saved value that cannot be parsed leaves the box as it was, yet the status is still
            // reported as Loaded.
            if (testConfiguration.TestParams.Count != 0)
            {
                int warnPercent;

                if (TryGetIntValueFromConfig(testConfiguration, ParamStringName, out warnPercent))
                {
                    persentageTextBox.Text = warnPercent.ToString();
                }

                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                persentageTextBox.Text = "";
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.Dss | LicenceTestType.CaRa | LicenceTestType.CaCa | LicenceTestType.Tsp | LicenceTestType.Ocsp | LicenceTestType.Svs;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.General;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        #endregion

        #endregion

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.percentageLabel = new System.Windows.Forms.Label();
            this.persentageTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.decorationPersentageTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(419, 10);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(231, 172);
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
            // percentageLabel
            // 
            this.percentageLabel.AutoSize = true;
            this.percentageLabel.Location = new System.Drawing.Point(17, 149);
            this.percentageLabel.Name = "percentageLabel";
            this.percentageLabel.Size = new System.Drawing.Size(175, 13);
            this.percentageLabel.TabIndex = 10;
            this.percentageLabel.Text = "Предупреждать при превышении";
            // 
            // persentageTextBox
            // 
            this.persentageTextBox.Location = new System.Drawing.Point(205, 146);
            this.persentageTextBox.Name = "persentageTextBox";
            this.persentageTextBox.Size = new System.Drawing.Size(89, 20);
            this.persentageTextBox.TabIndex = 11;
            this.persentageTextBox.TextChanged += new System.EventHandler(this.EnrollIdTextBoxTextChanged);
            // 
            // testDescriptionTextBox
            // 
            this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.testDescriptionTextBox.Location = new System.Drawing.Point(152, 42);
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
            // decorationPersentageTextBox
            // 
            this.decorationPersentageTextBox.Enabled = false;
            this.decorationPersentageTextBox.Location = new System.Drawing.Point(291, 146);
            this.decorationPersentageTextBox.Name = "decorationPersentageTextBox";
            this.decorationPersentageTextBox.Size = new System.Drawing.Size(15, 20);
            this.decorationPersentageTextBox.TabIndex = 14;
            this.decorationPersentageTextBox.Text = "%";
            // 
            // UsedMemoryTest
            // 
            this.Controls.Add(this.decorationPersentageTextBox);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.persentageTextBox);
            this.Controls.Add(this.percentageLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "UsedMemoryTest";
            this.Size = new System.Drawing.Size(560, 320);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


        #region Events

        private void SaveButtonClick(object sender, EventArgs e)
        {
            int percent;

            // Accepts 1 to 100 inclusive, so inputs such as 0, 101 or 'abc' show the error and
            // nothing is saved; the error message receives 100 as its upper bound.
            if ((!int.TryParse(persentageTextBox.Text, out percent)) || (percent <= 0) || (percent > 100))
            {
                MessageBox.Show(string.Format(Properties.Resources.WrongDeltaValue, 100),
                                Properties.Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            ITestNode scopeNode = (ITestNode)((MView)ParentFormView).ScopeNode;

            // Builds a fresh configuration from the node's name, this test's type name and the
            // single 'WarningPercentage' parameter taken as raw text, then hands it to the scope
            // node.
            TestConfiguration config = new TestConfiguration();
            config.TestName = scopeNode.GetName();
            config.TestType = GetConfigurationTypeName();
            config.TestParams.Add(ParamStringName, persentageTextBox.Text);

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            scopeNode.LoadTestData(config);
        }

        private void EnrollIdTextBoxTextChanged(object sender, EventArgs e)
        {
            // Any edit marks the parameters as changed until they are saved again.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        #endregion
    }
}
