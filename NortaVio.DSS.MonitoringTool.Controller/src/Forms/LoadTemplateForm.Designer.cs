namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
    partial class LoadTemplateForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadTemplateForm));
            this.availableTemplatesComboBox = new System.Windows.Forms.ComboBox();
            this.addButton = new System.Windows.Forms.Button();
            this.WarningMailLogStabTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // availableTemplatesComboBox
            // 
            this.availableTemplatesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.availableTemplatesComboBox.FormattingEnabled = true;
            this.availableTemplatesComboBox.Location = new System.Drawing.Point(26, 102);
            this.availableTemplatesComboBox.Name = "availableTemplatesComboBox";
            this.availableTemplatesComboBox.Size = new System.Drawing.Size(320, 21);
            this.availableTemplatesComboBox.TabIndex = 0;
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(271, 142);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 1;
            this.addButton.Text = "Загрузить";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.AddButtonClick);
            // 
            // WarningMailLogStabTextBox
            // 
            this.WarningMailLogStabTextBox.Location = new System.Drawing.Point(26, 10);
            this.WarningMailLogStabTextBox.Multiline = true;
            this.WarningMailLogStabTextBox.Name = "WarningMailLogStabTextBox";
            this.WarningMailLogStabTextBox.ReadOnly = true;
            this.WarningMailLogStabTextBox.Size = new System.Drawing.Size(320, 86);
            this.WarningMailLogStabTextBox.TabIndex = 61;
            this.WarningMailLogStabTextBox.Text = "Выберите шаблон для загрузки конфигурации тестирования. Отображаются только шаблоны совместимые с текущим режимом мониторинга.\r\nВсе несохранённые изменения будут потеряны.";
            // 
            // LoadTemplateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(358, 177);
            this.Controls.Add(this.WarningMailLogStabTextBox);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.availableTemplatesComboBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadTemplateForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Загрузить шаблон";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox availableTemplatesComboBox;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.TextBox WarningMailLogStabTextBox;
    }
}
