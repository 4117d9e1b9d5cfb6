/*
 * Checks an NGate host over HTTP and also serves as the settings panel for that check. The
 * configuring constructor reads the host address from the test configuration and makes sure it
 * carries the port. Test then makes two independent passes: a plain GET on the healthcheck
 * endpoint, then a JSON read of the extended healthcheck, whose per-daemon statuses are compared
 * one by one. Failures are collected in ExceptionList rather than thrown, and Result.Completed
 * holds the outcome. The parameterless constructor builds the form, LoadData fills it from the
 * parent node's stored configuration, and SaveButtonClick writes an edited address back to that
 * node.
 */
using System;
using System.Net;

using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;

using Newtonsoft.Json.Linq;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    /// <summary>
    /// Тест NGate
    /// </summary>
    class NGateTest : TestBase
    {
        #region Переменные

        private string HealthcheckPath => ngatePath + "/healthcheck";
        private string ExtendedHealthcheck => ngatePath + "/extended_healthcheck";

        private readonly string displayName = "Тест NGate";
        private readonly string friendlyDescription = Resources.NGateTestDescription;
        private const string ParamStringName = "Path";
        /// <summary>
        /// Set only by the configuring constructor; the form-side constructor leaves it null, and
        /// the address is edited through the text box instead.
        /// </summary>
        private readonly string ngatePath;

        #region Компоновка

        private System.Windows.Forms.TextBox ngatePathTextBox;
        private System.Windows.Forms.Label ngatePathLabel;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label testDescriptionLabel;
        private System.Windows.Forms.TextBox testDescriptionTextBox;
        private System.Windows.Forms.Label testTypeLabel; 

        #endregion

        #endregion

        public NGateTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration) : base(configSettings, testConfiguration)
        {
            GetStringValueFromConfig(testConfiguration, ParamStringName, out ngatePath);
            if (!ngatePath.EndsWith(":7020"))
            {
                ngatePath += ":7020";
            }
        }

        /// <summary>
        /// Builds the editing form only; used when the test is shown for configuration rather than
        /// run.
        /// </summary>
        public NGateTest()
        {
            InitializeComponent();
        }

        public override void Init()
        {

        }

        public override void Test()
        {
            #region Проверка соединения с демонами

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(HealthcheckPath);
                request.Method = "GET";
            
                // GetResponse itself throws a WebException for error status codes, which lands in
                // the catch below; the explicit check also rejects any success code other than
                // 200.
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(Resources.ServiceNotRespond);
                    }
                }
            }
            catch (Exception ex)
            {
                // This pass only records the error and does not return, so the daemon status pass
                // below still runs.
                ExceptionList.Add(new Exception(string.Format(Resources.SvcConnectionTestError, ex.Message)));
                Result.Completed = false;
            }

            #endregion

            #region Получение статуса демонов

            try
            {
                var httpClient = new RestClient();

                // If the reply is not a JSON object, the cast yields null and the indexing below
                // throws; the outer catch turns that into an NGate log error.
                var healthchecResult =  AsyncHelper.RunSync(()=> httpClient.GetJObjectAsync(ExtendedHealthcheck)) as JObject;
                var replyJToken = healthchecResult["Reply"];
                if (replyJToken == null)
                {
                    throw new Exception(string.Format(Resources.UnexpectedReultErrror, healthchecResult));
                }
                
                var statusJToken = replyJToken["Status"];
                if (statusJToken == null)
                {
                    throw new Exception(string.Format(Resources.UnexpectedReultErrror, replyJToken));
                }

                // Each of the six daemon keys is checked even after a failure, so one run can
                // report several errors; a missing key yields null through ?. and counts as not
                // "OK".
                bool testResult = true;

                if (statusJToken["auth-backend"]?.ToString() != "OK")
                {
                    ExceptionList.Add(new Exception(Resources.ClientAuthorizationError));
                    testResult = false;
                }
                if (statusJToken["config-demon"]?.ToString() != "OK")
                {
                    ExceptionList.Add(new Exception(Resources.ConfigDemonError));
                    testResult = false;
                }
                if (statusJToken["ip-ws-proxy"]?.ToString() != "OK")
                {
                    ExceptionList.Add(new Exception(Resources.VpnDemonError));
                    testResult = false;
                }
                if (statusJToken["nginx"]?.ToString() != "OK")
                {
                    ExceptionList.Add(new Exception(Resources.NginxError));
                    testResult = false;
                }
                if (statusJToken["ssh"]?.ToString() != "OK")
                {
                    ExceptionList.Add(new Exception(Resources.SshError));
                    testResult = false;
                }
                if (statusJToken["tarantool"]?.ToString() != "OK")
                {
                    ExceptionList.Add(new Exception(Resources.DataBaseError));
                    testResult = false;
                }

                // Assigned from the daemon checks alone, replacing whatever value the connection
                // pass set.
                Result.Completed = testResult;
            }
            catch (Exception ex)
            {
                ExceptionList.Add(new Exception(string.Format(Resources.NGateTestLogError, ex.Message)));
                Result.Completed = false;
            }

            #endregion
        }

        public override bool MinModeSupported()
        {
            return true;
        }

        public override void LoadData()
        {
            testDescriptionTextBox.Text = friendlyDescription;

            TestConfiguration config = ((ITestNode)ParentFormView.ScopeNode).GetTestData();

            // Any stored parameter counts as loaded even when Path itself is absent; in that case
            // the text box keeps its current text.
            if (config.TestParams.Count != 0)
            {
                if (TryGetStringValueFromConfig(config, ParamStringName, out string path, ""))
                {
                    ngatePathTextBox.Text = path;
                }

                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                ngatePathTextBox.Text = "";
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.Ngate;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.Default;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        #region Компоновка формы 

        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.ngatePathLabel = new System.Windows.Forms.Label();
            this.ngatePathTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(318, 10);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(459, 184);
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
            this.testTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.testTypeLabel.Location = new System.Drawing.Point(17, 10);
            this.testTypeLabel.Name = "testTypeLabel";
            this.testTypeLabel.Size = new System.Drawing.Size(27, 13);
            this.testTypeLabel.TabIndex = 7;
            this.testTypeLabel.Text = "тип";
            // 
            // ngatePathLabel
            // 
            this.ngatePathLabel.AutoSize = true;
            this.ngatePathLabel.Location = new System.Drawing.Point(17, 152);
            this.ngatePathLabel.Name = "ngatePathLabel";
            this.ngatePathLabel.Size = new System.Drawing.Size(72, 13);
            this.ngatePathLabel.TabIndex = 10;
            this.ngatePathLabel.Text = "Адрес NGate";
            // 
            // ngatePathTextBox
            // 
            this.ngatePathTextBox.Location = new System.Drawing.Point(152, 149);
            this.ngatePathTextBox.Name = "ngatePathTextBox";
            this.ngatePathTextBox.Size = new System.Drawing.Size(382, 20);
            this.ngatePathTextBox.TabIndex = 11;
            this.ngatePathTextBox.TextChanged += new System.EventHandler(this.ScriptPathTextBoxTextChanged);
            // 
            // testDescriptionTextBox
            // 
            this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.testDescriptionTextBox.Location = new System.Drawing.Point(152, 45);
            this.testDescriptionTextBox.Multiline = true;
            this.testDescriptionTextBox.Name = "testDescriptionTextBox";
            this.testDescriptionTextBox.ReadOnly = true;
            this.testDescriptionTextBox.Size = new System.Drawing.Size(382, 98);
            this.testDescriptionTextBox.TabIndex = 13;
            // 
            // testDescriptionLabel
            // 
            this.testDescriptionLabel.AutoSize = true;
            this.testDescriptionLabel.Location = new System.Drawing.Point(17, 42);
            this.testDescriptionLabel.Name = "testDescriptionLabel";
            this.testDescriptionLabel.Size = new System.Drawing.Size(57, 13);
            this.testDescriptionLabel.TabIndex = 12;
            this.testDescriptionLabel.Text = "Описание";
            // 
            // NGateTest
            // 
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.ngatePathTextBox);
            this.Controls.Add(this.ngatePathLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "NGateTest";
            this.Size = new System.Drawing.Size(560, 320);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void SaveButtonClick(object sender, EventArgs e)
        {
            ITestNode testNode = (ITestNode)ParentFormView.ScopeNode;

            if (!Uri.TryCreate(ngatePathTextBox.Text, UriKind.Absolute, out var uri)
                || !(uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                System.Windows.Forms.MessageBox.Show(Resources.WrongServiceAddress, Resources.ErrorMessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, 
                    System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            // A fresh configuration holding only Path replaces the node's test data. The text is
            // stored trimmed, and the port is added later by the configuring constructor.
            TestConfiguration config = new TestConfiguration();

            config.TestName = testNode.GetName();
            config.TestType = GetConfigurationTypeName();

            config.TestParams.Add(ParamStringName, ngatePathTextBox.Text.Trim());

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            testNode.LoadTestData(config);
        }

        private void ScriptPathTextBoxTextChanged(object sender, EventArgs e)
        {
            // LoadData sets the text box before writing its own status, so its Loaded or
            // Incomplite status replaces the Changed status set here.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        } 

        #endregion
    }
}
