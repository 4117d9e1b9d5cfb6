using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Controller.Forms;
using NortaVio.DSS.MonitoringTool.Service;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Properties;
using Microsoft.ManagementConsole;
using Newtonsoft.Json;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    partial class GetLogsTest
    {
        private class MyWebClient: WebClient
        {
            protected override WebRequest GetWebRequest(Uri uri)
            {
                WebRequest webRequest = base.GetWebRequest(uri);
                webRequest.Timeout = 60000;
                return webRequest;
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.deleteLogButton = new System.Windows.Forms.Button();
            this.editLogButton = new System.Windows.Forms.Button();
            this.addMonitoringLogButton = new System.Windows.Forms.Button();
            this.logsListView = new System.Windows.Forms.ListView();
            this.monitoringLogColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.monitoringLogExeptionColumnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.webServiceAddressTextBox = new System.Windows.Forms.TextBox();
            this.webServiceLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(269, 41);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(354, 436);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 8;
            this.saveButton.Text = "Сохранить";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.SaveButtonClick);
            // 
            // testTypeLabel
            // 
            this.testTypeLabel.AutoSize = true;
            this.testTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (204)));
            this.testTypeLabel.Location = new System.Drawing.Point(17, 10);
            this.testTypeLabel.Name = "testTypeLabel";
            this.testTypeLabel.Size = new System.Drawing.Size(27, 13);
            this.testTypeLabel.TabIndex = 7;
            this.testTypeLabel.Text = "тип";
            // 
            // testDescriptionTextBox
            // 
            this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.testDescriptionTextBox.Location = new System.Drawing.Point(152, 57);
            this.testDescriptionTextBox.Multiline = true;
            this.testDescriptionTextBox.Name = "testDescriptionTextBox";
            this.testDescriptionTextBox.ReadOnly = true;
            this.testDescriptionTextBox.Size = new System.Drawing.Size(382, 98);
            this.testDescriptionTextBox.TabIndex = 13;
            // 
            // testDescriptionLabel
            // 
            this.testDescriptionLabel.AutoSize = true;
            this.testDescriptionLabel.Location = new System.Drawing.Point(17, 57);
            this.testDescriptionLabel.Name = "testDescriptionLabel";
            this.testDescriptionLabel.Size = new System.Drawing.Size(57, 13);
            this.testDescriptionLabel.TabIndex = 12;
            this.testDescriptionLabel.Text = "Описание";
            // 
            // deleteLogButton
            // 
            this.deleteLogButton.Location = new System.Drawing.Point(355, 407);
            this.deleteLogButton.Name = "deleteLogButton";
            this.deleteLogButton.Size = new System.Drawing.Size(74, 23);
            this.deleteLogButton.TabIndex = 71;
            this.deleteLogButton.Text = "Удалить";
            this.deleteLogButton.UseVisualStyleBackColor = true;
            this.deleteLogButton.Click += new System.EventHandler(this.DeleteLogButtonClick);
            // 
            // editLogButton
            // 
            this.editLogButton.Location = new System.Drawing.Point(187, 407);
            this.editLogButton.Name = "editLogButton";
            this.editLogButton.Size = new System.Drawing.Size(75, 23);
            this.editLogButton.TabIndex = 70;
            this.editLogButton.Text = "Изменить";
            this.editLogButton.UseVisualStyleBackColor = true;
            this.editLogButton.Click += new System.EventHandler(this.EditLogButtonClick);
            // 
            // addMonitoringLogButton
            // 
            this.addMonitoringLogButton.Location = new System.Drawing.Point(19, 407);
            this.addMonitoringLogButton.Name = "addMonitoringLogButton";
            this.addMonitoringLogButton.Size = new System.Drawing.Size(75, 23);
            this.addMonitoringLogButton.TabIndex = 69;
            this.addMonitoringLogButton.Text = "Добавить";
            this.addMonitoringLogButton.UseVisualStyleBackColor = true;
            this.addMonitoringLogButton.Click += new System.EventHandler(this.AddMonitoringLogButtonClick);
            // 
            // logsListView
            // 
            this.logsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.monitoringLogColumnHeader,
            this.monitoringLogExeptionColumnHeader1});
            this.logsListView.GridLines = true;
            this.logsListView.Location = new System.Drawing.Point(20, 198);
            this.logsListView.MultiSelect = false;
            this.logsListView.Name = "logsListView";
            this.logsListView.Size = new System.Drawing.Size(410, 200);
            this.logsListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.logsListView.TabIndex = 68;
            this.logsListView.UseCompatibleStateImageBehavior = false;
            this.logsListView.View = System.Windows.Forms.View.Details;
            // 
            // monitoringLogColumnHeader
            // 
            this.monitoringLogColumnHeader.Text = "Журналы для мониторинга";
            this.monitoringLogColumnHeader.Width = 260;
            // 
            // monitoringLogExeptionColumnHeader1
            // 
            this.monitoringLogExeptionColumnHeader1.Text = "Исключения";
            this.monitoringLogExeptionColumnHeader1.Width = 145;
            // 
            // webServiceAddressTextBox
            // 
            this.webServiceAddressTextBox.Location = new System.Drawing.Point(230, 161);
            this.webServiceAddressTextBox.Name = "webServiceAddressTextBox";
            this.webServiceAddressTextBox.Size = new System.Drawing.Size(199, 20);
            this.webServiceAddressTextBox.TabIndex = 72;
            this.webServiceAddressTextBox.TextChanged += new System.EventHandler(this.WebServiceAddressTextBoxTextChanged);
            // 
            // webServiceLabel
            // 
            this.webServiceLabel.AutoSize = true;
            this.webServiceLabel.Location = new System.Drawing.Point(17, 164);
            this.webServiceLabel.Name = "webServiceLabel";
            this.webServiceLabel.Size = new System.Drawing.Size(207, 13);
            this.webServiceLabel.TabIndex = 73;
            this.webServiceLabel.Text = "Адрес веб-службы агента мониторинга";
            // 
            // GetLogsTest
            // 
            this.Controls.Add(this.webServiceLabel);
            this.Controls.Add(this.webServiceAddressTextBox);
            this.Controls.Add(this.deleteLogButton);
            this.Controls.Add(this.editLogButton);
            this.Controls.Add(this.addMonitoringLogButton);
            this.Controls.Add(this.logsListView);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "GetLogsTest";
            this.Size = new System.Drawing.Size(560, 462);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void SaveButtonClick(object sender, EventArgs e)
        {
            var scopeNode = (ITestNode) this.ParentFormView.ScopeNode;
            Uri address;

            if (!Uri.TryCreate(webServiceAddressTextBox.Text, UriKind.Absolute, out address) || 
                !(address.Scheme == Uri.UriSchemeHttp || address.Scheme == Uri.UriSchemeHttps))
            {
                MessageBox.Show(Properties.Resources.WrongServiceAddress, Properties.Resources.ErrorMessageBoxTitle,
                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var sd = new TestConfiguration
            {
                TestName = scopeNode.GetName(),
                TestType = GetConfigurationTypeName(),
            };

            var logs = new Dictionary<string, List<int>>();
            foreach (ListViewItem item in logsListView.Items)
            {
                logs.Add(item.SubItems[0].Text, SplitExceptionIDs(item.SubItems[1].Text));
            }

            var serializedLogs = JsonConvert.SerializeObject(logs);
            sd.TestParams.Add(ParamLogsStringName, serializedLogs);
            sd.TestParams.Add(ParamWebAddressStringName, webServiceAddressTextBox.Text.Trim());

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);
            scopeNode.LoadTestData(sd);
        }
        #endregion

        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label testDescriptionLabel;
        private System.Windows.Forms.TextBox testDescriptionTextBox;
        private System.Windows.Forms.Label testTypeLabel;
        private System.Windows.Forms.Button deleteLogButton;
        private System.Windows.Forms.Button editLogButton;
        private System.Windows.Forms.Button addMonitoringLogButton;
        private System.Windows.Forms.ListView logsListView;
        private System.Windows.Forms.ColumnHeader monitoringLogColumnHeader;
        private System.Windows.Forms.ColumnHeader monitoringLogExeptionColumnHeader1;
        private System.Windows.Forms.TextBox webServiceAddressTextBox;
        private System.Windows.Forms.Label webServiceLabel;
    }
}
