using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;

    partial class AddKeyValParamForm {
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddKeyValParamForm));
            this.keyTextBox = new TextBox();
            this.addLicenceButton = new Button();
            this.keyLabel = new Label();
            this.valueTextBox = new TextBox();
            this.valueLabel = new Label();
            SuspendLayout();
            // 
            // keyTextBox
            // 
            this.keyTextBox.Location = new Point(12, 32);
            this.keyTextBox.Name = "keyTextBox";
            this.keyTextBox.Size = new Size(231, 20);
            this.keyTextBox.TabIndex = 0;
            // 
            // addLicenceButton
            // 
            this.addLicenceButton.Location = new Point(355, 58);
            this.addLicenceButton.Name = "addLicenceButton";
            this.addLicenceButton.Size = new Size(127, 23);
            this.addLicenceButton.TabIndex = 1;
            this.addLicenceButton.Text = "Добавить/Изменить";
            this.addLicenceButton.UseVisualStyleBackColor = true;
            this.addLicenceButton.Click += new System.EventHandler(this.ButtonClick);
            // 
            // keyLabel
            // 
            this.keyLabel.AutoSize = true;
            this.keyLabel.Location = new Point(12, 16);
            this.keyLabel.Name = "keyLabel";
            this.keyLabel.Size = new Size(87, 13);
            this.keyLabel.TabIndex = 2;
            this.keyLabel.Text = "Имя параметра";
            // 
            // valueTextBox
            // 
            this.valueTextBox.Location = new Point(241, 32);
            this.valueTextBox.Name = "valueTextBox";
            this.valueTextBox.Size = new Size(241, 20);
            this.valueTextBox.TabIndex = 3;
            // 
            // valueLabel
            // 
            this.valueLabel.AutoSize = true;
            this.valueLabel.Location = new Point(238, 16);
            this.valueLabel.Name = "valueLabel";
            this.valueLabel.Size = new Size(113, 13);
            this.valueLabel.TabIndex = 4;
            this.valueLabel.Text = "Значение параметра";
            // 
            // AddKeyValParamForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(492, 91);
            this.Controls.Add(this.valueLabel);
            this.Controls.Add(this.valueTextBox);
            this.Controls.Add(this.keyLabel);
            this.Controls.Add(this.addLicenceButton);
            this.Controls.Add(this.keyTextBox);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddKeyValParamForm";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Добавить/изменить значение";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TextBox keyTextBox;
        private Button addLicenceButton;
        private Label keyLabel;
        private TextBox valueTextBox;
        private Label valueLabel;
    }
}
