namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
	partial class AddMonitoringLogForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.ComboBox availableLogTypesComboBox;
		private System.Windows.Forms.TextBox logNameTextBox;
		private System.Windows.Forms.Label logNameLabel;
		private System.Windows.Forms.Label logTypeLabel;
		private System.Windows.Forms.TextBox logExceptionsTextBox;
		private System.Windows.Forms.Label logExeptionsLabel;
		private System.Windows.Forms.TextBox eventDescriptionTestBox;
		private System.Windows.Forms.Label eventDescriptionLabel;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddMonitoringLogForm));
			this.addButton = new System.Windows.Forms.Button();
			this.availableLogTypesComboBox = new System.Windows.Forms.ComboBox();
			this.logNameTextBox = new System.Windows.Forms.TextBox();
			this.logNameLabel = new System.Windows.Forms.Label();
			this.logTypeLabel = new System.Windows.Forms.Label();
			this.logExceptionsTextBox = new System.Windows.Forms.TextBox();
			this.logExeptionsLabel = new System.Windows.Forms.Label();
			this.eventDescriptionTestBox = new System.Windows.Forms.TextBox();
			this.eventDescriptionLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// addButton
			// 
			this.addButton.Location = new System.Drawing.Point(257, 192);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(75, 23);
			this.addButton.TabIndex = 3;
			this.addButton.Text = "Добавить";
			this.addButton.UseVisualStyleBackColor = true;
			this.addButton.Click += new System.EventHandler(this.AddButtonClick);
			// 
			// availableLogTypesComboBox
			// 
			this.availableLogTypesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.availableLogTypesComboBox.FormattingEnabled = true;
			this.availableLogTypesComboBox.Location = new System.Drawing.Point(12, 23);
			this.availableLogTypesComboBox.Name = "availableLogTypesComboBox";
			this.availableLogTypesComboBox.Size = new System.Drawing.Size(320, 21);
			this.availableLogTypesComboBox.TabIndex = 2;
			this.availableLogTypesComboBox.SelectedIndexChanged += new System.EventHandler(this.AvailableTestsComboBoxSelectedIndexChanged);
			// 
			// logNameTextBox
			// 
			this.logNameTextBox.Enabled = false;
			this.logNameTextBox.Location = new System.Drawing.Point(12, 76);
			this.logNameTextBox.Name = "logNameTextBox";
			this.logNameTextBox.Size = new System.Drawing.Size(320, 20);
			this.logNameTextBox.TabIndex = 4;
			// 
			// logNameLabel
			// 
			this.logNameLabel.AutoSize = true;
			this.logNameLabel.Location = new System.Drawing.Point(9, 60);
			this.logNameLabel.Name = "logNameLabel";
			this.logNameLabel.Size = new System.Drawing.Size(103, 13);
			this.logNameLabel.TabIndex = 5;
			this.logNameLabel.Text = "Название журнала";
			// 
			// logTypeLabel
			// 
			this.logTypeLabel.AutoSize = true;
			this.logTypeLabel.Location = new System.Drawing.Point(12, 7);
			this.logTypeLabel.Name = "logTypeLabel";
			this.logTypeLabel.Size = new System.Drawing.Size(72, 13);
			this.logTypeLabel.TabIndex = 6;
			this.logTypeLabel.Text = "Тип журнала";
			// 
			// logExceptionsTextBox
			// 
			this.logExceptionsTextBox.Location = new System.Drawing.Point(12, 125);
			this.logExceptionsTextBox.Name = "logExceptionsTextBox";
			this.logExceptionsTextBox.Size = new System.Drawing.Size(320, 20);
			this.logExceptionsTextBox.TabIndex = 7;
			// 
			// logExeptionsLabel
			// 
			this.logExeptionsLabel.AutoSize = true;
			this.logExeptionsLabel.Location = new System.Drawing.Point(12, 109);
			this.logExeptionsLabel.Name = "logExeptionsLabel";
			this.logExeptionsLabel.Size = new System.Drawing.Size(209, 13);
			this.logExeptionsLabel.TabIndex = 8;
			this.logExeptionsLabel.Text = "Исключения \\ События для добавления";
			// 
			// eventDescriptionTestBox
			// 
			this.eventDescriptionTestBox.Location = new System.Drawing.Point(12, 166);
			this.eventDescriptionTestBox.Name = "eventDescriptionTestBox";
			this.eventDescriptionTestBox.Size = new System.Drawing.Size(320, 20);
			this.eventDescriptionTestBox.TabIndex = 9;
			// 
			// eventDescriptionLabel
			// 
			this.eventDescriptionLabel.AutoSize = true;
			this.eventDescriptionLabel.Location = new System.Drawing.Point(12, 150);
			this.eventDescriptionLabel.Name = "eventDescriptionLabel";
			this.eventDescriptionLabel.Size = new System.Drawing.Size(103, 13);
			this.eventDescriptionLabel.TabIndex = 10;
			this.eventDescriptionLabel.Text = "Описание события";
			// 
			// AddMonitoringLogForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(344, 227);
			this.Controls.Add(this.eventDescriptionLabel);
			this.Controls.Add(this.eventDescriptionTestBox);
			this.Controls.Add(this.logExeptionsLabel);
			this.Controls.Add(this.logExceptionsTextBox);
			this.Controls.Add(this.logTypeLabel);
			this.Controls.Add(this.logNameLabel);
			this.Controls.Add(this.logNameTextBox);
			this.Controls.Add(this.addButton);
			this.Controls.Add(this.availableLogTypesComboBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddMonitoringLogForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Добавить журнал";
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
