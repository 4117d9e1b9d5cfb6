using System.ComponentModel;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
	internal abstract partial class HttpAvailabilityBase
	{
		#region Код, автоматически созданный конструктором компонентов

		/// <summary>
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent() {
			this.httpAvailabilityBaseBox = new System.Windows.Forms.TextBox();
			this.testTypeLabel = new System.Windows.Forms.Label();
			this.linkLabel = new System.Windows.Forms.Label();
			this.testDescriptionLabel = new System.Windows.Forms.Label();
			this.saveButton = new System.Windows.Forms.Button();
			this.statusLabel = new System.Windows.Forms.Label();
			this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
			this.timeOutLabel = new System.Windows.Forms.Label();
			this.timeoutTextBox = new System.Windows.Forms.TextBox();
			this.timeoutTextBoxHelperText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// httpAvailabilityBaseBox
			// 
			this.httpAvailabilityBaseBox.Location = new System.Drawing.Point(152, 149);
			this.httpAvailabilityBaseBox.Name = "httpAvailabilityBaseBox";
			this.httpAvailabilityBaseBox.Size = new System.Drawing.Size(382, 20);
			this.httpAvailabilityBaseBox.TabIndex = 0;
			this.httpAvailabilityBaseBox.TextChanged += new System.EventHandler(this.NameTestBoxTextChanged);
			// 
			// testTypeLabel
			// 
			this.testTypeLabel.AutoSize = true;
			this.testTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.testTypeLabel.Location = new System.Drawing.Point(17, 10);
			this.testTypeLabel.Name = "testTypeLabel";
			this.testTypeLabel.Size = new System.Drawing.Size(27, 13);
			this.testTypeLabel.TabIndex = 1;
			this.testTypeLabel.Text = "тип";
			// 
			// linkLabel
			// 
			this.linkLabel.AutoSize = true;
			this.linkLabel.Location = new System.Drawing.Point(17, 152);
			this.linkLabel.Name = "linkLabel";
			this.linkLabel.Size = new System.Drawing.Size(80, 13);
			this.linkLabel.TabIndex = 2;
			this.linkLabel.Text = "Адрес службы";
			// 
			// testDescriptionLabel
			// 
			this.testDescriptionLabel.AutoSize = true;
			this.testDescriptionLabel.Location = new System.Drawing.Point(17, 42);
			this.testDescriptionLabel.Name = "testDescriptionLabel";
			this.testDescriptionLabel.Size = new System.Drawing.Size(57, 13);
			this.testDescriptionLabel.TabIndex = 4;
			this.testDescriptionLabel.Text = "Описание";
			// 
			// saveButton
			// 
			this.saveButton.Location = new System.Drawing.Point(459, 204);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(75, 23);
			this.saveButton.TabIndex = 5;
			this.saveButton.Text = "Сохранить";
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += new System.EventHandler(this.SaveButtonClick);
			// 
			// statusLabel
			// 
			this.statusLabel.AutoSize = true;
			this.statusLabel.Location = new System.Drawing.Point(254, 10);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(40, 13);
			this.statusLabel.TabIndex = 6;
			this.statusLabel.Text = "статус";
			// 
			// testDescriptionTextBox
			// 
			this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.testDescriptionTextBox.Location = new System.Drawing.Point(152, 42);
			this.testDescriptionTextBox.Multiline = true;
			this.testDescriptionTextBox.Name = "testDescriptionTextBox";
			this.testDescriptionTextBox.ReadOnly = true;
			this.testDescriptionTextBox.Size = new System.Drawing.Size(382, 98);
			this.testDescriptionTextBox.TabIndex = 7;
			// 
			// timeOutLabel
			// 
			this.timeOutLabel.Location = new System.Drawing.Point(17, 180);
			this.timeOutLabel.Name = "timeOutLabel";
			this.timeOutLabel.Size = new System.Drawing.Size(99, 31);
			this.timeOutLabel.TabIndex = 8;
			this.timeOutLabel.Text = "Допустимый таймаут ответа";
			// 
			// timeoutTextBox
			// 
			this.timeoutTextBox.Location = new System.Drawing.Point(152, 180);
			this.timeoutTextBox.Name = "timeoutTextBox";
			this.timeoutTextBox.Size = new System.Drawing.Size(59, 20);
			this.timeoutTextBox.TabIndex = 9;
			this.timeoutTextBox.Text = "100";
			this.timeoutTextBox.TextChanged += new System.EventHandler(this.TimeoutTextBoxTextChanged);
			// 
			// timeoutTextBoxHelperText
			// 
			this.timeoutTextBoxHelperText.Enabled = false;
			this.timeoutTextBoxHelperText.Location = new System.Drawing.Point(210, 180);
			this.timeoutTextBoxHelperText.Name = "timeoutTextBoxHelperText";
			this.timeoutTextBoxHelperText.Size = new System.Drawing.Size(59, 20);
			this.timeoutTextBoxHelperText.TabIndex = 10;
			this.timeoutTextBoxHelperText.Text = "секунд";
			// 
			// HttpAvailabilityBase
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.timeoutTextBoxHelperText);
			this.Controls.Add(this.timeoutTextBox);
			this.Controls.Add(this.timeOutLabel);
			this.Controls.Add(this.testDescriptionTextBox);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.testDescriptionLabel);
			this.Controls.Add(this.linkLabel);
			this.Controls.Add(this.testTypeLabel);
			this.Controls.Add(this.httpAvailabilityBaseBox);
			this.Name = "HttpAvailabilityBase";
			this.Size = new System.Drawing.Size(560, 320);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.TextBox httpAvailabilityBaseBox;
		private System.Windows.Forms.Label testTypeLabel;
		private System.Windows.Forms.Label linkLabel;
		private System.Windows.Forms.Label testDescriptionLabel;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.TextBox testDescriptionTextBox;
		private System.Windows.Forms.Label timeOutLabel;
		private System.Windows.Forms.TextBox timeoutTextBox;
		private System.Windows.Forms.TextBox timeoutTextBoxHelperText;

		#endregion
	}
}
