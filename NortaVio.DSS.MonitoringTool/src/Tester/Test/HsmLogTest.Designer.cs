namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    partial class HsmLogTest
    {
        private System.Windows.Forms.Label deltaLabel;
        private System.Windows.Forms.Label hsmAddressLabel;
        private System.Windows.Forms.TextBox hsmAddressTextBox;
        private System.Windows.Forms.ComboBox hsmVersionComboBox;
        private System.Windows.Forms.Label hsmVersionLabel;
        private System.Windows.Forms.Label pathLabel;
        private System.Windows.Forms.TextBox pathTextBox;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label testDescriptionLabel;
        private System.Windows.Forms.TextBox testDescriptionTextBox;
        private System.Windows.Forms.TextBox testPeriodTestBox;
        private System.Windows.Forms.Label testTypeLabel;
        private System.Windows.Forms.Label thumbprintLabel;
        private System.Windows.Forms.TextBox thumbprintTextBox;
        private System.Windows.Forms.ComboBox timeScaleComboBox;
        private System.Windows.Forms.Button selectCertButton;

        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.hsmAddressLabel = new System.Windows.Forms.Label();
            this.hsmAddressTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.deltaLabel = new System.Windows.Forms.Label();
            this.pathLabel = new System.Windows.Forms.Label();
            this.pathTextBox = new System.Windows.Forms.TextBox();
            this.thumbprintTextBox = new System.Windows.Forms.TextBox();
            this.thumbprintLabel = new System.Windows.Forms.Label();
            this.timeScaleComboBox = new System.Windows.Forms.ComboBox();
            this.testPeriodTestBox = new System.Windows.Forms.TextBox();
            this.hsmVersionLabel = new System.Windows.Forms.Label();
            this.hsmVersionComboBox = new System.Windows.Forms.ComboBox();
            this.selectCertButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(254, 10);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(412, 297);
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
            // hsmAddressLabel
            // 
            this.hsmAddressLabel.AutoSize = true;
            this.hsmAddressLabel.Location = new System.Drawing.Point(17, 152);
            this.hsmAddressLabel.Name = "hsmAddressLabel";
            this.hsmAddressLabel.Size = new System.Drawing.Size(65, 13);
            this.hsmAddressLabel.TabIndex = 10;
            this.hsmAddressLabel.Text = "Адреc HSM";
            // 
            // hsmAddressTextBox
            // 
            this.hsmAddressTextBox.Location = new System.Drawing.Point(152, 149);
            this.hsmAddressTextBox.Name = "hsmAddressTextBox";
            this.hsmAddressTextBox.Size = new System.Drawing.Size(335, 20);
            this.hsmAddressTextBox.TabIndex = 11;
            this.hsmAddressTextBox.TextChanged += new System.EventHandler(this.HsmPathTextBoxTextChanged);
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
            // deltaLabel
            // 
            this.deltaLabel.AutoSize = true;
            this.deltaLabel.Location = new System.Drawing.Point(17, 246);
            this.deltaLabel.Name = "deltaLabel";
            this.deltaLabel.Size = new System.Drawing.Size(118, 13);
            this.deltaLabel.TabIndex = 14;
            this.deltaLabel.Text = "Период тестирования";
            // 
            // pathLabel
            // 
            this.pathLabel.Location = new System.Drawing.Point(17, 271);
            this.pathLabel.Name = "pathLabel";
            this.pathLabel.Size = new System.Drawing.Size(118, 29);
            this.pathLabel.TabIndex = 15;
            this.pathLabel.Text = "Путь для сохранения журнала";
            // 
            // pathTextBox
            // 
            this.pathTextBox.Location = new System.Drawing.Point(152, 271);
            this.pathTextBox.Name = "pathTextBox";
            this.pathTextBox.Size = new System.Drawing.Size(335, 20);
            this.pathTextBox.TabIndex = 16;
            // 
            // thumbprintTextBox
            // 
            this.thumbprintTextBox.Location = new System.Drawing.Point(152, 213);
            this.thumbprintTextBox.Name = "thumbprintTextBox";
            this.thumbprintTextBox.ReadOnly = true;
            this.thumbprintTextBox.Size = new System.Drawing.Size(262, 20);
            this.thumbprintTextBox.TabIndex = 17;
            this.thumbprintTextBox.TextChanged += new System.EventHandler(this.ThumbprintTextBoxTextChanged);
            // 
            // thumbprintLabel
            // 
            this.thumbprintLabel.Location = new System.Drawing.Point(17, 213);
            this.thumbprintLabel.Name = "thumbprintLabel";
            this.thumbprintLabel.Size = new System.Drawing.Size(129, 30);
            this.thumbprintLabel.TabIndex = 18;
            this.thumbprintLabel.Text = "Отпечаток сертификата аудитора HSM";
            // 
            // timeScaleComboBox
            // 
            this.timeScaleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.timeScaleComboBox.FormattingEnabled = true;
            this.timeScaleComboBox.Location = new System.Drawing.Point(420, 242);
            this.timeScaleComboBox.Name = "timeScaleComboBox";
            this.timeScaleComboBox.Size = new System.Drawing.Size(67, 21);
            this.timeScaleComboBox.TabIndex = 20;
            this.timeScaleComboBox.SelectedIndexChanged += new System.EventHandler(this.TimeScaleComboBoxSelectedIndexChanged);
            // 
            // testPeriodTestBox
            // 
            this.testPeriodTestBox.Location = new System.Drawing.Point(152, 243);
            this.testPeriodTestBox.Name = "testPeriodTestBox";
            this.testPeriodTestBox.Size = new System.Drawing.Size(262, 20);
            this.testPeriodTestBox.TabIndex = 19;
            this.testPeriodTestBox.TextChanged += new System.EventHandler(this.WarningPeriodTestBoxTextChanged);
            // 
            // hsmVersionLabel
            // 
            this.hsmVersionLabel.AutoSize = true;
            this.hsmVersionLabel.Location = new System.Drawing.Point(17, 187);
            this.hsmVersionLabel.Name = "hsmVersionLabel";
            this.hsmVersionLabel.Size = new System.Drawing.Size(71, 13);
            this.hsmVersionLabel.TabIndex = 21;
            this.hsmVersionLabel.Text = "Версия HSM";
            // 
            // hsmVersionComboBox
            // 
            this.hsmVersionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.hsmVersionComboBox.FormattingEnabled = true;
            this.hsmVersionComboBox.Location = new System.Drawing.Point(152, 184);
            this.hsmVersionComboBox.Name = "hsmVersionComboBox";
            this.hsmVersionComboBox.Size = new System.Drawing.Size(98, 21);
            this.hsmVersionComboBox.TabIndex = 22;
            this.hsmVersionComboBox.SelectedIndexChanged += new System.EventHandler(this.HsmVersionComboBoxSelectedIndexChanged);
            // 
            // selectCertButton
            // 
            this.selectCertButton.Location = new System.Drawing.Point(420, 211);
            this.selectCertButton.Name = "selectCertButton";
            this.selectCertButton.Size = new System.Drawing.Size(67, 23);
            this.selectCertButton.TabIndex = 25;
            this.selectCertButton.Text = "Выбор...";
            this.selectCertButton.UseVisualStyleBackColor = true;
            this.selectCertButton.Click += new System.EventHandler(this.SelectCertButtonClick);
            // 
            // HsmLogTest
            // 
            this.Controls.Add(this.selectCertButton);
            this.Controls.Add(this.hsmVersionComboBox);
            this.Controls.Add(this.hsmVersionLabel);
            this.Controls.Add(this.timeScaleComboBox);
            this.Controls.Add(this.testPeriodTestBox);
            this.Controls.Add(this.thumbprintLabel);
            this.Controls.Add(this.thumbprintTextBox);
            this.Controls.Add(this.pathTextBox);
            this.Controls.Add(this.pathLabel);
            this.Controls.Add(this.deltaLabel);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.hsmAddressTextBox);
            this.Controls.Add(this.hsmAddressLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "HsmLogTest";
            this.Size = new System.Drawing.Size(560, 340);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
