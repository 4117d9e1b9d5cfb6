namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
	partial class AddContainerNodeForm
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddContainerNodeForm));
			this.availableTestsComboBox = new System.Windows.Forms.ComboBox();
			this.addButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// availableTestsComboBox
			// 
			this.availableTestsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.availableTestsComboBox.FormattingEnabled = true;
			this.availableTestsComboBox.Location = new System.Drawing.Point(26, 26);
			this.availableTestsComboBox.Name = "availableTestsComboBox";
			this.availableTestsComboBox.Size = new System.Drawing.Size(320, 21);
			this.availableTestsComboBox.TabIndex = 0;
			// 
			// addButton
			// 
			this.addButton.Location = new System.Drawing.Point(271, 69);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(75, 23);
			this.addButton.TabIndex = 1;
			this.addButton.Text = "Добавить";
			this.addButton.UseVisualStyleBackColor = true;
			this.addButton.Click += new System.EventHandler(this.AddButtonClick);
			// 
			// AddContainerNodeForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(358, 104);
			this.Controls.Add(this.addButton);
			this.Controls.Add(this.availableTestsComboBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddContainerNodeForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Добавить экземпляр тестирования";
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.ComboBox availableTestsComboBox;
		private System.Windows.Forms.Button addButton;
	}
}
