using System.ComponentModel;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
	public abstract partial class NoParamsTestBase {
		#region Код, автоматически созданный конструктором компонентов

		/// <summary>
		///     Требуемый метод для поддержки конструктора — не изменяйте содержимое
		///     этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent () {
			this.testTypeLabel = new System.Windows.Forms.Label();
			this.statusLabel = new System.Windows.Forms.Label();
			this.testNameLabel = new System.Windows.Forms.Label();
			this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// testTypeLabel
			// 
			this.testTypeLabel.AutoSize = true;
			this.testTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.testTypeLabel.Location = new System.Drawing.Point(17, 10);
			this.testTypeLabel.Name = "testTypeLabel";
			this.testTypeLabel.Size = new System.Drawing.Size(64, 13);
			this.testTypeLabel.TabIndex = 0;
			this.testTypeLabel.Text = "тип теста";
			// 
			// statusLabel
			// 
			this.statusLabel.AutoSize = true;
			this.statusLabel.Location = new System.Drawing.Point(261, 10);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(40, 13);
			this.statusLabel.TabIndex = 1;
			this.statusLabel.Text = "статус";
			// 
			// testNameLabel
			// 
			this.testNameLabel.AutoSize = true;
			this.testNameLabel.Location = new System.Drawing.Point(17, 42);
			this.testNameLabel.Name = "testNameLabel";
			this.testNameLabel.Size = new System.Drawing.Size(57, 13);
			this.testNameLabel.TabIndex = 2;
			this.testNameLabel.Text = "Описание";
			// 
			// testDescriptionTextBox
			// 
			this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.testDescriptionTextBox.Location = new System.Drawing.Point(152, 42);
			this.testDescriptionTextBox.Multiline = true;
			this.testDescriptionTextBox.Name = "testDescriptionTextBox";
			this.testDescriptionTextBox.ReadOnly = true;
			this.testDescriptionTextBox.Size = new System.Drawing.Size(382, 98);
			this.testDescriptionTextBox.TabIndex = 3;
			// 
			// NoParamsTestBase
			// 
			this.Controls.Add(this.testDescriptionTextBox);
			this.Controls.Add(this.testNameLabel);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.testTypeLabel);
			this.Name = "NoParamsTestBase";
			this.Size = new System.Drawing.Size(560, 320);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.Label testNameLabel;
		private System.Windows.Forms.TextBox testDescriptionTextBox;
		private System.Windows.Forms.Label testTypeLabel;

		#endregion
	}
}
