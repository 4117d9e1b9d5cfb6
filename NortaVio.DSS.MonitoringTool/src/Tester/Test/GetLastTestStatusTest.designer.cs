using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using System;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    partial class GetLastTestStatusTest
    {
        private System.Windows.Forms.TextBox monitoringAddressTextBox;
        private System.Windows.Forms.Label monitoringAddressLabel;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label testDescriptionLabel;
        private System.Windows.Forms.TextBox testDescriptionTextBox;
        private System.Windows.Forms.Label testTypeLabel;
        private TextBox testContainerNameTextBox;
        private Label testContainerNameLabel;
        private CheckBox removeSuccessfulResultsCheckBox;

        private void InitializeComponent()
        {
            statusLabel = new System.Windows.Forms.Label();
            saveButton = new System.Windows.Forms.Button();
            testTypeLabel = new System.Windows.Forms.Label();
            monitoringAddressLabel = new System.Windows.Forms.Label();
            monitoringAddressTextBox = new System.Windows.Forms.TextBox();
            testDescriptionTextBox = new System.Windows.Forms.TextBox();
            testDescriptionLabel = new System.Windows.Forms.Label();
            testContainerNameTextBox = new System.Windows.Forms.TextBox();
            testContainerNameLabel = new System.Windows.Forms.Label();
            removeSuccessfulResultsCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            statusLabel.AutoSize = true;
            statusLabel.Location = new System.Drawing.Point(245, 26);
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new System.Drawing.Size(40, 13);
            statusLabel.TabIndex = 9;
            statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            saveButton.Location = new System.Drawing.Point(357, 228);
            saveButton.Name = "saveButton";
            saveButton.Size = new System.Drawing.Size(75, 23);
            saveButton.TabIndex = 8;
            saveButton.Text = "Сохранить";
            saveButton.UseVisualStyleBackColor = true;
            saveButton.Click += new System.EventHandler(SaveButtonClick);
            // 
            // testTypeLabel
            // 
            testTypeLabel.AutoSize = true;
            testTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            testTypeLabel.Location = new System.Drawing.Point(17, 10);
            testTypeLabel.Name = "testTypeLabel";
            testTypeLabel.Size = new System.Drawing.Size(27, 13);
            testTypeLabel.TabIndex = 7;
            testTypeLabel.Text = "тип";
            // 
            // monitoringAddressLabel
            // 
            monitoringAddressLabel.Location = new System.Drawing.Point(17, 145);
            monitoringAddressLabel.Name = "monitoringAddressLabel";
            monitoringAddressLabel.Size = new System.Drawing.Size(154, 33);
            monitoringAddressLabel.TabIndex = 10;
            monitoringAddressLabel.Text = "Адрес веб-службы агента мониторинга";
            // 
            // monitoringAddressTextBox
            // 
            monitoringAddressTextBox.Location = new System.Drawing.Point(177, 146);
            monitoringAddressTextBox.Name = "monitoringAddressTextBox";
            monitoringAddressTextBox.Size = new System.Drawing.Size(255, 20);
            monitoringAddressTextBox.TabIndex = 11;
            monitoringAddressTextBox.TextChanged += new System.EventHandler(EnrollIdTextBoxTextChanged);
            // 
            // testDescriptionTextBox
            // 
            testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            testDescriptionTextBox.Location = new System.Drawing.Point(152, 42);
            testDescriptionTextBox.Multiline = true;
            testDescriptionTextBox.Name = "testDescriptionTextBox";
            testDescriptionTextBox.ReadOnly = true;
            testDescriptionTextBox.Size = new System.Drawing.Size(382, 98);
            testDescriptionTextBox.TabIndex = 13;
            // 
            // testDescriptionLabel
            // 
            testDescriptionLabel.AutoSize = true;
            testDescriptionLabel.Location = new System.Drawing.Point(17, 42);
            testDescriptionLabel.Name = "testDescriptionLabel";
            testDescriptionLabel.Size = new System.Drawing.Size(57, 13);
            testDescriptionLabel.TabIndex = 12;
            testDescriptionLabel.Text = "Описание";
            // 
            // testContainerNameTextBox
            // 
            testContainerNameTextBox.Location = new System.Drawing.Point(177, 178);
            testContainerNameTextBox.Name = "testContainerNameTextBox";
            testContainerNameTextBox.Size = new System.Drawing.Size(255, 20);
            testContainerNameTextBox.TabIndex = 15;
            testContainerNameTextBox.TextChanged += new System.EventHandler(TestContainerNameTextBoxTextChanged);
            // 
            // testContainerNameLabel
            // 
            testContainerNameLabel.AutoSize = true;
            testContainerNameLabel.Location = new System.Drawing.Point(17, 181);
            testContainerNameLabel.Name = "testContainerNameLabel";
            testContainerNameLabel.Size = new System.Drawing.Size(159, 13);
            testContainerNameLabel.TabIndex = 14;
            testContainerNameLabel.Text = "Имя экзепляра тестирования";
            // 
            // removeSuccessfulResultsCheckBox
            // 
            removeSuccessfulResultsCheckBox.AutoSize = true;
            removeSuccessfulResultsCheckBox.Location = new System.Drawing.Point(177, 205);
            removeSuccessfulResultsCheckBox.Name = "removeSuccessfulResultsCheckBox";
            removeSuccessfulResultsCheckBox.Size = new System.Drawing.Size(255, 17);
            removeSuccessfulResultsCheckBox.TabIndex = 16;
            removeSuccessfulResultsCheckBox.Text = "Не отображать результаты успешных тестов";
            removeSuccessfulResultsCheckBox.UseVisualStyleBackColor = true;
            removeSuccessfulResultsCheckBox.CheckedChanged += new System.EventHandler(RemoveSuccessfulResultsCheckBoxCheckedChanged);
            // 
            // GetLastTestStatusTest
            // 
            Controls.Add(removeSuccessfulResultsCheckBox);
            Controls.Add(testContainerNameTextBox);
            Controls.Add(testContainerNameLabel);
            Controls.Add(testDescriptionTextBox);
            Controls.Add(testDescriptionLabel);
            Controls.Add(monitoringAddressTextBox);
            Controls.Add(monitoringAddressLabel);
            Controls.Add(statusLabel);
            Controls.Add(saveButton);
            Controls.Add(testTypeLabel);
            Name = "GetLastTestStatusTest";
            Size = new System.Drawing.Size(560, 320);
            ResumeLayout(false);
            PerformLayout();
        }

        private void SaveButtonClick(object sender, EventArgs e)
        {
            if (!Uri.TryCreate(monitoringAddressTextBox.Text, UriKind.Absolute, out Uri validUri) || !(validUri.Scheme == Uri.UriSchemeHttp || validUri.Scheme == Uri.UriSchemeHttps))
            {
                MessageBox.Show(Resources.WrongServiceAddress, Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var node = (ITestNode)((Microsoft.ManagementConsole.View)ParentFormView).ScopeNode;

            var saveConfig = new TestConfiguration
            {
                TestName = node.GetName(),
                TestType = GetConfigurationTypeName()
            };

            saveConfig.TestParams.Add(ParamAddressStringName, monitoringAddressTextBox.Text.Trim());
            saveConfig.TestParams.Add(ParamContainerNameStringName, testContainerNameTextBox.Text);
            saveConfig.TestParams.Add(ParamRemoveSuccessfulResultsStringName, removeSuccessfulResultsCheckBox.Checked.ToString());

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            node.LoadTestData(saveConfig);
        }

        private void EnrollIdTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void TestContainerNameTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void RemoveSuccessfulResultsCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }
    }
}
