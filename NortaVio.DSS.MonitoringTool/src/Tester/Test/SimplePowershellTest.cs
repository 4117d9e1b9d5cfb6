/*
 * Runs a PowerShell script file as a monitoring test and provides the form for choosing that file.
 * The configuring constructor takes the script path from the test configuration. Test reads the
 * file's text and runs it in a new runspace; any thrown error goes into ExceptionList and sets
 * Result.Completed to false. The parameterless constructor builds the form, whose disabled path
 * box is filled by the file dialog or by LoadData from the parent node. SaveButtonClick stores
 * that path back on the node as its only parameter.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Text;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    /// <summary>
    /// Тест выполнения скрипта PowerShell
    /// </summary>
    class SimplePowershellTest : TestBase
    {
        #region Переменные

        private readonly string displayName = "Выполнение указанного скрипта";
        private readonly string friendlyDescription = Resources.SimplePowershellTestDescription;
        private const string ParamStringName = "ScriptPath";
        private readonly string scriptPath;

        #region Компоновка

        private System.Windows.Forms.TextBox scriptPathTextBox;
        private System.Windows.Forms.Label scriptPathNameLabel;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label testDescriptionLabel;
        private System.Windows.Forms.TextBox testDescriptionTextBox;
        private System.Windows.Forms.Label testTypeLabel;
        private System.Windows.Forms.Button selectFileButton;

        #endregion

        #endregion


        public SimplePowershellTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration) : base(configSettings, testConfiguration)
        {
            // Stores the path as configured; whether the file exists is checked only when Test
            // runs.
            GetStringValueFromConfig(testConfiguration, ParamStringName, out scriptPath);
        }

        public SimplePowershellTest()
        {
            InitializeComponent();
        }

        public override void Init()
        {

        }

        public override void Test()
        {
            try
            {
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();

                    Pipeline pipeline = runspace.CreatePipeline();

                    // The check sits inside the using block, so the opened runspace is still
                    // disposed when a missing file throws.
                    if (!File.Exists(scriptPath))
                    {
                        throw new Exception(string.Format(Resources.FileNotExists, scriptPath));
                    }

                    // The file's contents are added as script text, not as a command path; piping
                    // into Out-String turns the output objects into formatted text.
                    pipeline.Commands.AddScript(File.ReadAllText(scriptPath));
                    pipeline.Commands.Add("Out-String");

                    // Invoke throws on terminating script errors, which the catch records;
                    // non-terminating errors do not throw, so such a run still counts as
                    // completed.
                    Collection<PSObject> results = pipeline.Invoke();

                    runspace.Close();

                    StringBuilder stringBuilder = new StringBuilder();

                    foreach (PSObject obj in results)
                    {
                        stringBuilder.AppendLine(obj.ToString());
                    }

                    stringBuilder.ToString();
                }

                // Completion means only that the script ran without an exception; its text output
                // is not examined.
                Result.Completed = true;
            }
            catch (Exception ex)
            {
                ExceptionList.Add(new Exception(string.Format(Resources.SimplePowerShellLogError, ex.Message)));
                Result.Completed = false;
            }
        }

        public override bool MinModeSupported()
        {
            return true;
        }

        public override void LoadData()
        {
            testDescriptionTextBox.Text = friendlyDescription;

            TestConfiguration config = ((ITestNode)ParentFormView.ScopeNode).GetTestData();

            if (config.TestParams.Count != 0)
            {
                // Any stored parameter counts as loaded even when ScriptPath is absent; in that
                // case the path box keeps its current text.
                if (TryGetStringValueFromConfig(config, ParamStringName, out string path, ""))
                {
                    scriptPathTextBox.Text = path;             
                }

                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                scriptPathTextBox.Text = "";
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }

        public override LicenceTestType GetLicence()
        {
            // The flags are combined with bitwise OR, so the test is offered under any of these
            // six licence types.
            return LicenceTestType.Dss | LicenceTestType.CaRa | LicenceTestType.CaCa | LicenceTestType.Tsp | LicenceTestType.Ocsp
                | LicenceTestType.Svs;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.General;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        #region Компоновка формы 

        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.scriptPathNameLabel = new System.Windows.Forms.Label();
            this.scriptPathTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.selectFileButton = new System.Windows.Forms.Button();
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
            this.saveButton.Location = new System.Drawing.Point(459, 184);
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
            // scriptPathNameLabel
            // 
            this.scriptPathNameLabel.AutoSize = true;
            this.scriptPathNameLabel.Location = new System.Drawing.Point(17, 152);
            this.scriptPathNameLabel.Name = "scriptPathNameLabel";
            this.scriptPathNameLabel.Size = new System.Drawing.Size(118, 13);
            this.scriptPathNameLabel.TabIndex = 10;
            this.scriptPathNameLabel.Text = "Путь к файлу скрипта";
            // 
            // scriptPathTextBox
            // 
            this.scriptPathTextBox.Enabled = false;
            this.scriptPathTextBox.Location = new System.Drawing.Point(152, 149);
            this.scriptPathTextBox.Name = "scriptPathTextBox";
            this.scriptPathTextBox.Size = new System.Drawing.Size(301, 20);
            this.scriptPathTextBox.TabIndex = 11;
            this.scriptPathTextBox.TextChanged += new System.EventHandler(this.ScriptPathTextBoxTextChanged);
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
            // selectFileButton
            // 
            this.selectFileButton.Location = new System.Drawing.Point(459, 148);
            this.selectFileButton.Name = "selectFileButton";
            this.selectFileButton.Size = new System.Drawing.Size(75, 21);
            this.selectFileButton.TabIndex = 23;
            this.selectFileButton.Text = "Обзор...";
            this.selectFileButton.UseVisualStyleBackColor = true;
            this.selectFileButton.Click += new System.EventHandler(this.SelectFileButtonClick);
            // 
            // SimplePowershellTest
            // 
            this.Controls.Add(this.selectFileButton);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.scriptPathTextBox);
            this.Controls.Add(this.scriptPathNameLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "SimplePowershellTest";
            this.Size = new System.Drawing.Size(560, 320);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void SaveButtonClick(object sender, EventArgs e)
        {
            ITestNode testNode = (ITestNode)ParentFormView.ScopeNode;

            if (!File.Exists(scriptPathTextBox.Text))
            {
                System.Windows.Forms.MessageBox.Show(string.Format(Resources.FileNotExists, scriptPathTextBox.Text), Resources.ErrorMessageBoxTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            TestConfiguration config = new TestConfiguration();

            config.TestName = testNode.GetName();
            config.TestType = GetConfigurationTypeName();

            // The path is stored exactly as shown in the box, without trimming.
            config.TestParams.Add(ParamStringName, scriptPathTextBox.Text);

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            testNode.LoadTestData(config);
        }

        private void ScriptPathTextBoxTextChanged(object sender, EventArgs e)
        {
            // Choosing a file in the dialog also raises this event, so the status shows Changed
            // until the path is saved.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void SelectFileButtonClick(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "Скрипты powershell (*.ps1)|*.ps1";
                openFileDialog.Multiselect = false;

                // The path box is disabled, so this dialog is how a user sets the path. The filter
                // offers only .ps1 files, and cancelling or an empty name leaves the previous path
                // in place.
                if (openFileDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(openFileDialog.FileName))
                {
                    scriptPathTextBox.Text = openFileDialog.FileName;
                }
            }
        }

        #endregion
    }
}
