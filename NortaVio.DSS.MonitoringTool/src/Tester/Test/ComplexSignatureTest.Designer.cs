using System;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    partial class ComplexSignatureTest
    {
        #region Component Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.signatureTypeLabel = new System.Windows.Forms.Label();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.signatureTypeComboBox = new System.Windows.Forms.ComboBox();
            this.signatureParamLabel = new System.Windows.Forms.Label();
            this.tspLabel = new System.Windows.Forms.Label();
            this.signatureParamsComboBox = new System.Windows.Forms.ComboBox();
            this.tspAddressTextBox = new System.Windows.Forms.TextBox();
            this.certIdLabel = new System.Windows.Forms.Label();
            this.certIdTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // testDescriptionTextBox
            // 
            this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.testDescriptionTextBox.Location = new System.Drawing.Point(166, 42);
            this.testDescriptionTextBox.Multiline = true;
            this.testDescriptionTextBox.Name = "testDescriptionTextBox";
            this.testDescriptionTextBox.ReadOnly = true;
            this.testDescriptionTextBox.Size = new System.Drawing.Size(382, 120);
            this.testDescriptionTextBox.TabIndex = 14;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(254, 10);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 13;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(329, 293);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 12;
            this.saveButton.Text = "Сохранить";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.SaveButtonClick);
            // 
            // testDescriptionLabel
            // 
            this.testDescriptionLabel.AutoSize = true;
            this.testDescriptionLabel.Location = new System.Drawing.Point(17, 42);
            this.testDescriptionLabel.Name = "testDescriptionLabel";
            this.testDescriptionLabel.Size = new System.Drawing.Size(57, 13);
            this.testDescriptionLabel.TabIndex = 11;
            this.testDescriptionLabel.Text = "Описание";
            // 
            // signatureTypeLabel
            // 
            this.signatureTypeLabel.AutoSize = true;
            this.signatureTypeLabel.Location = new System.Drawing.Point(17, 171);
            this.signatureTypeLabel.Name = "signatureTypeLabel";
            this.signatureTypeLabel.Size = new System.Drawing.Size(71, 13);
            this.signatureTypeLabel.TabIndex = 10;
            this.signatureTypeLabel.Text = "Тип подписи";
            // 
            // testTypeLabel
            // 
            this.testTypeLabel.AutoSize = true;
            this.testTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.testTypeLabel.Location = new System.Drawing.Point(17, 10);
            this.testTypeLabel.Name = "testTypeLabel";
            this.testTypeLabel.Size = new System.Drawing.Size(27, 13);
            this.testTypeLabel.TabIndex = 9;
            this.testTypeLabel.Text = "тип";
            // 
            // signatureTypeComboBox
            // 
            this.signatureTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.signatureTypeComboBox.FormattingEnabled = true;
            this.signatureTypeComboBox.Location = new System.Drawing.Point(166, 168);
            this.signatureTypeComboBox.Name = "signatureTypeComboBox";
            this.signatureTypeComboBox.Size = new System.Drawing.Size(238, 21);
            this.signatureTypeComboBox.TabIndex = 15;
            this.signatureTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.SignatureTypeComboBoxSelectedIndexChanged);
            // 
            // signatureParamLabel
            // 
            this.signatureParamLabel.AutoSize = true;
            this.signatureParamLabel.Location = new System.Drawing.Point(17, 206);
            this.signatureParamLabel.Name = "signatureParamLabel";
            this.signatureParamLabel.Size = new System.Drawing.Size(111, 13);
            this.signatureParamLabel.TabIndex = 16;
            this.signatureParamLabel.Text = "Параметры подписи";
            // 
            // tspLabel
            // 
            this.tspLabel.AutoSize = true;
            this.tspLabel.Location = new System.Drawing.Point(17, 239);
            this.tspLabel.Name = "tspLabel";
            this.tspLabel.Size = new System.Drawing.Size(104, 13);
            this.tspLabel.TabIndex = 17;
            this.tspLabel.Text = "Адрес TSP службы";
            // 
            // signatureParamsComboBox
            // 
            this.signatureParamsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.signatureParamsComboBox.Enabled = false;
            this.signatureParamsComboBox.FormattingEnabled = true;
            this.signatureParamsComboBox.Location = new System.Drawing.Point(166, 203);
            this.signatureParamsComboBox.Name = "signatureParamsComboBox";
            this.signatureParamsComboBox.Size = new System.Drawing.Size(238, 21);
            this.signatureParamsComboBox.TabIndex = 18;
            this.signatureParamsComboBox.SelectedIndexChanged += new System.EventHandler(this.SignatureParamsComboBoxSelectedIndexChanged);
            // 
            // tspAddressTextBox
            // 
            this.tspAddressTextBox.Enabled = false;
            this.tspAddressTextBox.Location = new System.Drawing.Point(166, 239);
            this.tspAddressTextBox.Name = "tspAddressTextBox";
            this.tspAddressTextBox.Size = new System.Drawing.Size(238, 20);
            this.tspAddressTextBox.TabIndex = 19;
            this.tspAddressTextBox.TextChanged += new System.EventHandler(this.TspAddressTextBoxTextChanged);
            // 
            // certIdLabel
            // 
            this.certIdLabel.AutoSize = true;
            this.certIdLabel.Location = new System.Drawing.Point(17, 270);
            this.certIdLabel.Name = "certIdLabel";
            this.certIdLabel.Size = new System.Drawing.Size(145, 13);
            this.certIdLabel.TabIndex = 20;
            this.certIdLabel.Text = "Идентификатор сертифика";
            // 
            // certIdTextBox
            // 
            this.certIdTextBox.Location = new System.Drawing.Point(166, 267);
            this.certIdTextBox.Name = "certIdTextBox";
            this.certIdTextBox.Size = new System.Drawing.Size(238, 20);
            this.certIdTextBox.TabIndex = 21;
            this.certIdTextBox.TextChanged += new System.EventHandler(this.certIdTextBox_TextChanged);
            // 
            // ComplexSignatureTest
            // 
            this.Controls.Add(this.certIdTextBox);
            this.Controls.Add(this.certIdLabel);
            this.Controls.Add(this.tspAddressTextBox);
            this.Controls.Add(this.signatureParamsComboBox);
            this.Controls.Add(this.tspLabel);
            this.Controls.Add(this.signatureParamLabel);
            this.Controls.Add(this.signatureTypeComboBox);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.signatureTypeLabel);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "ComplexSignatureTest";
            this.Size = new System.Drawing.Size(560, 353);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        #endregion

        private TextBox testDescriptionTextBox;
        private Label statusLabel;
        private Button saveButton;
        private Label testDescriptionLabel;
        private Label signatureTypeLabel;
        private Label testTypeLabel;
        private ComboBox signatureTypeComboBox;
        private Label signatureParamLabel;
        private Label tspLabel;
        private ComboBox signatureParamsComboBox;
        private TextBox tspAddressTextBox;
        private Label certIdLabel;
        private TextBox certIdTextBox;
    }
}
