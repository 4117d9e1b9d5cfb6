namespace NortaVio.DSS.MonitoringTool.Tester.Test {
    partial class NortaVioviderTest {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testGrupsCheckBox = new System.Windows.Forms.CheckBox();
            this.testMasterKeyPeriodCheckBox = new System.Windows.Forms.CheckBox();
            this.timeScaleComboBox = new System.Windows.Forms.ComboBox();
            this.warningPeriodLabel = new System.Windows.Forms.Label();
            this.warningPeriodTestBox = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.readOnlyWarningPeriodTestBox = new System.Windows.Forms.TextBox();
            this.readonlyTimeScaleComboBox = new System.Windows.Forms.ComboBox();
            this.readOnlyWarningLabel = new System.Windows.Forms.Label();
            this.ignoreReadOnlyCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(23, 333);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(278, 328);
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
            this.testDescriptionTextBox.Location = new System.Drawing.Point(6, 19);
            this.testDescriptionTextBox.Multiline = true;
            this.testDescriptionTextBox.Name = "testDescriptionTextBox";
            this.testDescriptionTextBox.ReadOnly = true;
            this.testDescriptionTextBox.Size = new System.Drawing.Size(414, 98);
            this.testDescriptionTextBox.TabIndex = 13;
            // 
            // testGrupsCheckBox
            // 
            this.testGrupsCheckBox.AutoSize = true;
            this.testGrupsCheckBox.Location = new System.Drawing.Point(20, 170);
            this.testGrupsCheckBox.Name = "testGrupsCheckBox";
            this.testGrupsCheckBox.Size = new System.Drawing.Size(234, 17);
            this.testGrupsCheckBox.TabIndex = 14;
            this.testGrupsCheckBox.Text = "Тестировать группы криптопровайдеров";
            this.testGrupsCheckBox.UseVisualStyleBackColor = true;
            this.testGrupsCheckBox.CheckedChanged += new System.EventHandler(this.TestGrupsCheckBoxCheckedChanged);
            // 
            // testMasterKeyPeriodCheckBox
            // 
            this.testMasterKeyPeriodCheckBox.AutoSize = true;
            this.testMasterKeyPeriodCheckBox.Location = new System.Drawing.Point(20, 193);
            this.testMasterKeyPeriodCheckBox.Name = "testMasterKeyPeriodCheckBox";
            this.testMasterKeyPeriodCheckBox.Size = new System.Drawing.Size(255, 17);
            this.testMasterKeyPeriodCheckBox.TabIndex = 15;
            this.testMasterKeyPeriodCheckBox.Text = "Тестировать период действия Мастер-ключа";
            this.testMasterKeyPeriodCheckBox.UseVisualStyleBackColor = true;
            this.testMasterKeyPeriodCheckBox.CheckedChanged += new System.EventHandler(this.TestMasterKeyPeriodCheckBoxCheckedChanged);
            // 
            // timeScaleComboBox
            // 
            this.timeScaleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.timeScaleComboBox.Enabled = false;
            this.timeScaleComboBox.FormattingEnabled = true;
            this.timeScaleComboBox.Location = new System.Drawing.Point(101, 235);
            this.timeScaleComboBox.Name = "timeScaleComboBox";
            this.timeScaleComboBox.Size = new System.Drawing.Size(89, 21);
            this.timeScaleComboBox.TabIndex = 18;
            this.timeScaleComboBox.SelectedIndexChanged += new System.EventHandler(this.TimeScaleComboBoxSelectedIndexChanged);
            // 
            // warningPeriodLabel
            // 
            this.warningPeriodLabel.AutoSize = true;
            this.warningPeriodLabel.Location = new System.Drawing.Point(19, 219);
            this.warningPeriodLabel.Name = "warningPeriodLabel";
            this.warningPeriodLabel.Size = new System.Drawing.Size(143, 13);
            this.warningPeriodLabel.TabIndex = 17;
            this.warningPeriodLabel.Text = "Сообщать об истечении за";
            // 
            // warningPeriodTestBox
            // 
            this.warningPeriodTestBox.Enabled = false;
            this.warningPeriodTestBox.Location = new System.Drawing.Point(20, 235);
            this.warningPeriodTestBox.Name = "warningPeriodTestBox";
            this.warningPeriodTestBox.Size = new System.Drawing.Size(75, 20);
            this.warningPeriodTestBox.TabIndex = 16;
            this.warningPeriodTestBox.TextChanged += new System.EventHandler(this.WarningPeriodTestBoxTextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.testDescriptionTextBox);
            this.groupBox1.Location = new System.Drawing.Point(20, 40);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(426, 123);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Описание";
            // 
            // readOnlyWarningPeriodTestBox
            // 
            this.readOnlyWarningPeriodTestBox.Enabled = false;
            this.readOnlyWarningPeriodTestBox.Location = new System.Drawing.Point(20, 278);
            this.readOnlyWarningPeriodTestBox.Name = "readOnlyWarningPeriodTestBox";
            this.readOnlyWarningPeriodTestBox.Size = new System.Drawing.Size(75, 20);
            this.readOnlyWarningPeriodTestBox.TabIndex = 20;
            // 
            // readonlyTimeScaleComboBox
            // 
            this.readonlyTimeScaleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.readonlyTimeScaleComboBox.Enabled = false;
            this.readonlyTimeScaleComboBox.FormattingEnabled = true;
            this.readonlyTimeScaleComboBox.Location = new System.Drawing.Point(101, 278);
            this.readonlyTimeScaleComboBox.Name = "readonlyTimeScaleComboBox";
            this.readonlyTimeScaleComboBox.Size = new System.Drawing.Size(89, 21);
            this.readonlyTimeScaleComboBox.TabIndex = 21;
            // 
            // readOnlyWarningLabel
            // 
            this.readOnlyWarningLabel.AutoSize = true;
            this.readOnlyWarningLabel.Location = new System.Drawing.Point(19, 262);
            this.readOnlyWarningLabel.Name = "readOnlyWarningLabel";
            this.readOnlyWarningLabel.Size = new System.Drawing.Size(230, 13);
            this.readOnlyWarningLabel.TabIndex = 22;
            this.readOnlyWarningLabel.Text = "Сообщать о переходе в статус Read-Only за";
            // 
            // ignoreReadOnlyCheckBox
            // 
            this.ignoreReadOnlyCheckBox.AutoSize = true;
            this.ignoreReadOnlyCheckBox.Enabled = false;
            this.ignoreReadOnlyCheckBox.Location = new System.Drawing.Point(20, 304);
            this.ignoreReadOnlyCheckBox.Name = "ignoreReadOnlyCheckBox";
            this.ignoreReadOnlyCheckBox.Size = new System.Drawing.Size(240, 17);
            this.ignoreReadOnlyCheckBox.TabIndex = 23;
            this.ignoreReadOnlyCheckBox.Text = "Не сообщать о переведённых в Read-Only";
            this.ignoreReadOnlyCheckBox.UseVisualStyleBackColor = true;
            this.ignoreReadOnlyCheckBox.CheckedChanged += new System.EventHandler(this.IgnoreReadOnlyCheckBoxCheckedChanged);
            // 
            // NortaVioviderTest
            // 
            this.Controls.Add(this.ignoreReadOnlyCheckBox);
            this.Controls.Add(this.readOnlyWarningLabel);
            this.Controls.Add(this.readonlyTimeScaleComboBox);
            this.Controls.Add(this.readOnlyWarningPeriodTestBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.timeScaleComboBox);
            this.Controls.Add(this.warningPeriodLabel);
            this.Controls.Add(this.warningPeriodTestBox);
            this.Controls.Add(this.testMasterKeyPeriodCheckBox);
            this.Controls.Add(this.testGrupsCheckBox);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "NortaVioviderTest";
            this.Size = new System.Drawing.Size(560, 368);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label testTypeLabel;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.TextBox testDescriptionTextBox;
        private System.Windows.Forms.CheckBox testGrupsCheckBox;
        private System.Windows.Forms.CheckBox testMasterKeyPeriodCheckBox;
        private System.Windows.Forms.ComboBox timeScaleComboBox;
        private System.Windows.Forms.Label warningPeriodLabel;
        private System.Windows.Forms.TextBox warningPeriodTestBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox readOnlyWarningPeriodTestBox;
        private System.Windows.Forms.ComboBox readonlyTimeScaleComboBox;
        private System.Windows.Forms.Label readOnlyWarningLabel;
        private System.Windows.Forms.CheckBox ignoreReadOnlyCheckBox;
    }
}
