namespace NortaVio.DSS.MonitoringTool.Controller.Controls
{
    partial class TestContainerControlBase
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.addedTestsListBox = new System.Windows.Forms.ListBox();
            this.saveButton = new System.Windows.Forms.Button();
            this.refreshButton = new System.Windows.Forms.Button();
            this.availableTestListBox = new System.Windows.Forms.ListBox();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.addedTestListLabel = new System.Windows.Forms.Label();
            this.availableTestsLabel = new System.Windows.Forms.Label();
            this.ActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.startTestsButton = new System.Windows.Forms.Button();
            this.mainTabControll = new System.Windows.Forms.TabControl();
            this.testTab = new System.Windows.Forms.TabPage();
            this.periodLabel = new System.Windows.Forms.Label();
            this.testingDeltaTextBox = new System.Windows.Forms.TextBox();
            this.individualPeriodCheckBox = new System.Windows.Forms.CheckBox();
            this.stopOnFistErrorCheckBox = new System.Windows.Forms.CheckBox();
            this.trackingTestsButton = new System.Windows.Forms.Button();
            this.mainTabControll.SuspendLayout();
            this.testTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(395, 4);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(41, 13);
            this.statusLabel.TabIndex = 12;
            this.statusLabel.Text = "Статус";
            // 
            // addedTestsListBox
            // 
            this.addedTestsListBox.FormattingEnabled = true;
            this.addedTestsListBox.HorizontalScrollbar = true;
            this.addedTestsListBox.Location = new System.Drawing.Point(259, 26);
            this.addedTestsListBox.Name = "addedTestsListBox";
            this.addedTestsListBox.Size = new System.Drawing.Size(235, 329);
            this.addedTestsListBox.TabIndex = 19;
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(274, 526);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(235, 23);
            this.saveButton.TabIndex = 14;
            this.saveButton.Text = "Сохранить конфигурацию";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.SaveButtonClick);
            // 
            // refreshButton
            // 
            this.refreshButton.BackgroundImage = global::NortaVio.DSS.MonitoringTool.Controller.Properties.Resources.refresh;
            this.refreshButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.refreshButton.Location = new System.Drawing.Point(229, 128);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(24, 24);
            this.refreshButton.TabIndex = 16;
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.RefreshButtonClick);
            // 
            // availableTestListBox
            // 
            this.availableTestListBox.FormattingEnabled = true;
            this.availableTestListBox.HorizontalScrollbar = true;
            this.availableTestListBox.Location = new System.Drawing.Point(7, 26);
            this.availableTestListBox.Name = "availableTestListBox";
            this.availableTestListBox.Size = new System.Drawing.Size(216, 329);
            this.availableTestListBox.TabIndex = 15;
            // 
            // deleteButton
            // 
            this.deleteButton.BackgroundImage = global::NortaVio.DSS.MonitoringTool.Controller.Properties.Resources.arrow2_left_red;
            this.deleteButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.deleteButton.Location = new System.Drawing.Point(229, 188);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(24, 24);
            this.deleteButton.TabIndex = 18;
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.DeleteButtonClick);
            // 
            // addButton
            // 
            this.addButton.BackColor = System.Drawing.SystemColors.ControlLight;
            this.addButton.BackgroundImage = global::NortaVio.DSS.MonitoringTool.Controller.Properties.Resources.arrow2_right_green;
            this.addButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.addButton.Location = new System.Drawing.Point(229, 158);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(24, 24);
            this.addButton.TabIndex = 17;
            this.addButton.UseVisualStyleBackColor = false;
            this.addButton.Click += new System.EventHandler(this.AddButtonClick);
            // 
            // addedTestListLabel
            // 
            this.addedTestListLabel.AutoSize = true;
            this.addedTestListLabel.Location = new System.Drawing.Point(300, 10);
            this.addedTestListLabel.Name = "addedTestListLabel";
            this.addedTestListLabel.Size = new System.Drawing.Size(151, 13);
            this.addedTestListLabel.TabIndex = 33;
            this.addedTestListLabel.Text = "Список добавленных тестов";
            // 
            // availableTestsLabel
            // 
            this.availableTestsLabel.AutoSize = true;
            this.availableTestsLabel.Location = new System.Drawing.Point(66, 10);
            this.availableTestsLabel.Name = "availableTestsLabel";
            this.availableTestsLabel.Size = new System.Drawing.Size(97, 13);
            this.availableTestsLabel.TabIndex = 34;
            this.availableTestsLabel.Text = "Доступные тесты";
            // 
            // ActiveCheckBox
            // 
            this.ActiveCheckBox.AutoSize = true;
            this.ActiveCheckBox.Location = new System.Drawing.Point(15, 3);
            this.ActiveCheckBox.Name = "ActiveCheckBox";
            this.ActiveCheckBox.Size = new System.Drawing.Size(148, 17);
            this.ActiveCheckBox.TabIndex = 1;
            this.ActiveCheckBox.Text = "Включить тестирование";
            this.ActiveCheckBox.UseVisualStyleBackColor = true;
            this.ActiveCheckBox.CheckedChanged += new System.EventHandler(this.ActiveCheckBoxCheckedChanged);
            // 
            // startTestsButton
            // 
            this.startTestsButton.Location = new System.Drawing.Point(260, 361);
            this.startTestsButton.Name = "startTestsButton";
            this.startTestsButton.Size = new System.Drawing.Size(237, 23);
            this.startTestsButton.TabIndex = 20;
            this.startTestsButton.Text = "Запустить тесты";
            this.startTestsButton.UseVisualStyleBackColor = true;
            this.startTestsButton.Click += new System.EventHandler(this.StartTestsButtonClick);
            // 
            // mainTabControll
            // 
            this.mainTabControll.Controls.Add(this.testTab);
            this.mainTabControll.Location = new System.Drawing.Point(10, 93);
            this.mainTabControll.Name = "mainTabControll";
            this.mainTabControll.SelectedIndex = 0;
            this.mainTabControll.Size = new System.Drawing.Size(508, 427);
            this.mainTabControll.TabIndex = 35;
            // 
            // testTab
            // 
            this.testTab.Controls.Add(this.trackingTestsButton);
            this.testTab.Controls.Add(this.availableTestListBox);
            this.testTab.Controls.Add(this.startTestsButton);
            this.testTab.Controls.Add(this.addedTestsListBox);
            this.testTab.Controls.Add(this.addButton);
            this.testTab.Controls.Add(this.availableTestsLabel);
            this.testTab.Controls.Add(this.refreshButton);
            this.testTab.Controls.Add(this.addedTestListLabel);
            this.testTab.Controls.Add(this.deleteButton);
            this.testTab.Location = new System.Drawing.Point(4, 22);
            this.testTab.Name = "testTab";
            this.testTab.Padding = new System.Windows.Forms.Padding(3);
            this.testTab.Size = new System.Drawing.Size(500, 401);
            this.testTab.TabIndex = 0;
            this.testTab.Text = "Добавленные тесты";
            this.testTab.UseVisualStyleBackColor = true;
            // 
            // periodLabel
            // 
            this.periodLabel.AutoSize = true;
            this.periodLabel.Enabled = false;
            this.periodLabel.Location = new System.Drawing.Point(12, 43);
            this.periodLabel.Name = "periodLabel";
            this.periodLabel.Size = new System.Drawing.Size(154, 13);
            this.periodLabel.TabIndex = 35;
            this.periodLabel.Text = "Период тестирования, минут";
            // 
            // testingDeltaTextBox
            // 
            this.testingDeltaTextBox.Enabled = false;
            this.testingDeltaTextBox.Location = new System.Drawing.Point(172, 40);
            this.testingDeltaTextBox.Name = "testingDeltaTextBox";
            this.testingDeltaTextBox.Size = new System.Drawing.Size(67, 20);
            this.testingDeltaTextBox.TabIndex = 35;
            this.testingDeltaTextBox.TextChanged += new System.EventHandler(this.TestingDeltaTextBoxTextChanged);
            // 
            // individualPeriodCheckBox
            // 
            this.individualPeriodCheckBox.AutoSize = true;
            this.individualPeriodCheckBox.Location = new System.Drawing.Point(15, 23);
            this.individualPeriodCheckBox.Name = "individualPeriodCheckBox";
            this.individualPeriodCheckBox.Size = new System.Drawing.Size(225, 17);
            this.individualPeriodCheckBox.TabIndex = 36;
            this.individualPeriodCheckBox.Text = "Индивидуальный период тестирования";
            this.individualPeriodCheckBox.UseVisualStyleBackColor = true;
            this.individualPeriodCheckBox.CheckedChanged += new System.EventHandler(this.IndividualPeriodCheckBoxCheckedChanged);
            // 
            // stopOnFistErrorCheckBox
            // 
            this.stopOnFistErrorCheckBox.AutoSize = true;
            this.stopOnFistErrorCheckBox.Location = new System.Drawing.Point(15, 66);
            this.stopOnFistErrorCheckBox.Name = "stopOnFistErrorCheckBox";
            this.stopOnFistErrorCheckBox.Size = new System.Drawing.Size(254, 17);
            this.stopOnFistErrorCheckBox.TabIndex = 37;
            this.stopOnFistErrorCheckBox.Text = "Остановить тестирование на первой ошибке";
            this.stopOnFistErrorCheckBox.UseVisualStyleBackColor = true;
            this.stopOnFistErrorCheckBox.CheckedChanged += new System.EventHandler(this.StopOnFistErrorCheckBoxCheckedChanged);
            // 
            // trackingTestsButton
            // 
            this.trackingTestsButton.Location = new System.Drawing.Point(6, 361);
            this.trackingTestsButton.Name = "trackingTestsButton";
            this.trackingTestsButton.Size = new System.Drawing.Size(217, 23);
            this.trackingTestsButton.TabIndex = 35;
            this.trackingTestsButton.Text = "Отслеживание статуса тестов";
            this.trackingTestsButton.UseVisualStyleBackColor = true;
            this.trackingTestsButton.Click += new System.EventHandler(this.TrackingTestsButtonClick);
            // 
            // TestContainerControlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.stopOnFistErrorCheckBox);
            this.Controls.Add(this.individualPeriodCheckBox);
            this.Controls.Add(this.testingDeltaTextBox);
            this.Controls.Add(this.periodLabel);
            this.Controls.Add(this.mainTabControll);
            this.Controls.Add(this.ActiveCheckBox);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.statusLabel);
            this.Name = "TestContainerControlBase";
            this.Size = new System.Drawing.Size(536, 561);
            this.mainTabControll.ResumeLayout(false);
            this.testTab.ResumeLayout(false);
            this.testTab.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.ListBox addedTestsListBox;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.ListBox availableTestListBox;
        private System.Windows.Forms.Label addedTestListLabel;
        private System.Windows.Forms.Label availableTestsLabel;
        private System.Windows.Forms.CheckBox ActiveCheckBox;
        private System.Windows.Forms.Button startTestsButton;
        protected System.Windows.Forms.TabControl mainTabControll;
        private System.Windows.Forms.TabPage testTab;
        private System.Windows.Forms.Label periodLabel;
        private System.Windows.Forms.TextBox testingDeltaTextBox;
        private System.Windows.Forms.CheckBox individualPeriodCheckBox;
        private System.Windows.Forms.CheckBox stopOnFistErrorCheckBox;
        private System.Windows.Forms.Button trackingTestsButton;
    }
}
