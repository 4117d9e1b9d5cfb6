namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    partial class SelectPluginsForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectPluginsForm));
            this.availableFormatterPlugInsComboBox = new ComboBox();
            this.addButton = new Button();
            this.availableNotificationPluginsComboBox = new ComboBox();
            this.formatterPlugInLabel = new Label();
            this.smsPluginLabel = new Label();
            this.StabInfoTextBox = new TextBox();
            SuspendLayout();
            // 
            // availableFormatterPlugInsComboBox
            // 
            this.availableFormatterPlugInsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.availableFormatterPlugInsComboBox.FormattingEnabled = true;
            this.availableFormatterPlugInsComboBox.Location = new Point(12, 90);
            this.availableFormatterPlugInsComboBox.Name = "availableFormatterPlugInsComboBox";
            this.availableFormatterPlugInsComboBox.Size = new Size(559, 21);
            this.availableFormatterPlugInsComboBox.TabIndex = 0;
            // 
            // addButton
            // 
            this.addButton.Location = new Point(496, 161);
            this.addButton.Name = "addButton";
            this.addButton.Size = new Size(75, 23);
            this.addButton.TabIndex = 1;
            this.addButton.Text = "Добавить";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.AddButtonClick);
            // 
            // availableNotificationPluginsComboBox
            // 
            this.availableNotificationPluginsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.availableNotificationPluginsComboBox.FormattingEnabled = true;
            this.availableNotificationPluginsComboBox.Location = new Point(12, 134);
            this.availableNotificationPluginsComboBox.Name = "availableNotificationPluginsComboBox";
            this.availableNotificationPluginsComboBox.Size = new Size(559, 21);
            this.availableNotificationPluginsComboBox.TabIndex = 2;
            // 
            // formatterPlugInLabel
            // 
            this.formatterPlugInLabel.AutoSize = true;
            this.formatterPlugInLabel.Location = new Point(9, 74);
            this.formatterPlugInLabel.Name = "formatterPlugInLabel";
            this.formatterPlugInLabel.Size = new Size(134, 13);
            this.formatterPlugInLabel.TabIndex = 3;
            this.formatterPlugInLabel.Text = "Плагин форматирования";
            // 
            // smsPluginLabel
            // 
            this.smsPluginLabel.AutoSize = true;
            this.smsPluginLabel.Location = new Point(9, 118);
            this.smsPluginLabel.Name = "smsPluginLabel";
            this.smsPluginLabel.Size = new Size(70, 13);
            this.smsPluginLabel.TabIndex = 4;
            this.smsPluginLabel.Text = "Плагин СМС";
            // 
            // StabInfoTextBox
            // 
            this.StabInfoTextBox.Location = new Point(12, 12);
            this.StabInfoTextBox.Multiline = true;
            this.StabInfoTextBox.Name = "StabInfoTextBox";
            this.StabInfoTextBox.ReadOnly = true;
            this.StabInfoTextBox.Size = new Size(559, 59);
            this.StabInfoTextBox.TabIndex = 62;
            this.StabInfoTextBox.Text = resources.GetString("StabInfoTextBox.Text");
            // 
            // SelectPluginsForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(588, 196);
            this.Controls.Add(this.StabInfoTextBox);
            this.Controls.Add(this.smsPluginLabel);
            this.Controls.Add(this.formatterPlugInLabel);
            this.Controls.Add(this.availableNotificationPluginsComboBox);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.availableFormatterPlugInsComboBox);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectPluginsForm";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Выбор плагина";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ComboBox availableFormatterPlugInsComboBox;
        private Button addButton;
        private ComboBox availableNotificationPluginsComboBox;
        private Label formatterPlugInLabel;
        private Label smsPluginLabel;
        private TextBox StabInfoTextBox;
    }
}
