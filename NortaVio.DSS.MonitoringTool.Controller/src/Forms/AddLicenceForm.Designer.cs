namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
    partial class AddLicenceForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddLicenceForm));
            this.licenceTextBox = new System.Windows.Forms.TextBox();
            this.addLicenceButton = new System.Windows.Forms.Button();
            this.LicenceLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // licenceTextBox
            // 
            this.licenceTextBox.Location = new System.Drawing.Point(12, 32);
            this.licenceTextBox.Name = "licenceTextBox";
            this.licenceTextBox.Size = new System.Drawing.Size(344, 20);
            this.licenceTextBox.TabIndex = 0;
            // 
            // addLicenceButton
            // 
            this.addLicenceButton.Location = new System.Drawing.Point(281, 70);
            this.addLicenceButton.Name = "addLicenceButton";
            this.addLicenceButton.Size = new System.Drawing.Size(75, 23);
            this.addLicenceButton.TabIndex = 1;
            this.addLicenceButton.Text = "Добавить";
            this.addLicenceButton.UseVisualStyleBackColor = true;
            this.addLicenceButton.Click += new System.EventHandler(this.AddLicenceButtonClick);
            // 
            // LicenceLabel
            // 
            this.LicenceLabel.AutoSize = true;
            this.LicenceLabel.Location = new System.Drawing.Point(12, 16);
            this.LicenceLabel.Name = "LicenceLabel";
            this.LicenceLabel.Size = new System.Drawing.Size(57, 13);
            this.LicenceLabel.TabIndex = 2;
            this.LicenceLabel.Text = "Лицензия";
            // 
            // AddLicenceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(368, 105);
            this.Controls.Add(this.LicenceLabel);
            this.Controls.Add(this.addLicenceButton);
            this.Controls.Add(this.licenceTextBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddLicenceForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Добавить лицензию";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox licenceTextBox;
        private System.Windows.Forms.Button addLicenceButton;
        private System.Windows.Forms.Label LicenceLabel;
    }
}
