/*
 * Checks that one certificate-authority enrollment handler, chosen by an integer Id from the test
 * parameters, is active both in the signature server database and in the policy the running
 * signature server publishes. The server is queried either through a WCF channel or through REST
 * with an STS-issued token. The connection type is fixed in the configuring constructor. In WCF
 * mode Init must run before Test, because Test and its finally block use the channel factory Init
 * creates. Failures go into ExceptionList, and Result.Completed becomes true only after both
 * checks pass. The same class is also a WinForms editor: LoadData shows the saved Id, and the Save
 * button writes a validated Id back to the test node.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

using NortaVio.DSS.SignatureServer.Managers.Configuration;

using NortaVio.DSS.Common.Enrollment.Managers;
using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.Identity.Clients;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.SignatureServer.Clients;
using NortaVio.DSS.SignatureServer.Data.Entities;
using NortaVio.DSS.SignatureServer.Data.Store;
using NortaVio.DSS.SignatureServer.Diagnostics;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.MonitoringTool.Tester.Channels;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class EnrollsTest: TestBase
    {
        /// <summary>
        /// Key of the handler Id in TestParams, used both when the configuration is read and when
        /// the Save button writes it.
        /// </summary>
        private const string ParamStringName = "Id";

        /// <summary>
        /// Assigned only in Init and only for WCF, so it stays null in REST mode; every use is
        /// therefore guarded by useRestApi.
        /// </summary>
        private IDssChannelFactory channelFactory;

        private bool useRestApi;

        readonly string displayName = "Тест доступности обработчика УЦ";

        /// <summary>
        /// The configuring constructor always reassigns this through the out parameter of
        /// GetIntValueFromConfig, so -1 remains only on instances built by the parameterless form
        /// constructor.
        /// </summary>
        readonly int enrollId = -1;
        readonly string friendlyDescription = Resources.EnrollAvailiabilityTestDescription;

        #region Конструкторы
        public EnrollsTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
            // A missing DssConnectionType means WCF. Only the exact string "RestApi" selects REST,
            // so any other value, even with different casing, also means WCF.
            if (!ContainerSettings.ContainerParams.TryGetValue("DssConnectionType", out string dssConnectionType))
            {
                dssConnectionType = "WCF";
            }

            useRestApi = dssConnectionType == "RestApi";

            GetIntValueFromConfig(testConfiguration, ParamStringName, out enrollId);
        }

        /// <summary>
        /// Form-only constructor: builds the controls and leaves useRestApi false and enrollId at
        /// -1.
        /// </summary>
        public EnrollsTest()
        {
            InitializeComponent();
        }
        #endregion Конструкторы

        #region Реализация JobTester

        public override void Init()
        {
            // Only WCF needs a long-lived factory; the REST clients are created and disposed
            // inside Test.
            if (useRestApi == false)
            {
                channelFactory = new DssWsHttpChannel();
            }
        }

        public override void Test()
        {
            try
            {
                // Without a SiteId parameter the site "1" is used.
                if (!ContainerSettings.ContainerParams.TryGetValue("SiteId", out string siteId))
                {
                    siteId = "1";
                }

                // The registry manager supplies the connection string used to open the signature
                // server database below.
                SignServerRegManager ssRegManager = new SignServerRegManager();
                ssRegManager.Init(siteId, ContainerSettings.ContainerParams.GetStringValue("SsDisplayName"), false);

                using (var dssAuthorityStore = new DssAuthorityStore(new SignatureServerDB(ssRegManager.ConnectionString)))
                {
                    var enrollManager = new EnrollManager(dssAuthorityStore, SignServerLogManager.GetEnrollManagerTraceLog(), SignServerLogManager.GetEnrollManagerEventLog());
                    // If the enrollment collection cannot be loaded, the error is recorded and
                    // Test returns without touching Result.Completed; the finally block still
                    // runs.
                    if (enrollManager.InitializeEnrolls() == false)
                    {
                        ExceptionList.Add(new Exception(Resources.EnrollsCollectionInitError));
                        return;
                    }
                    // First, a local check: the configured handler's policy is read from the
                    // database, and any Active value other than true fails before the server is
                    // contacted.
                    var r = enrollManager.GetEnrollmentObject(enrollId).GetPolicy();
                    if (r.Active != true)
                    {
                        ExceptionList.Add(new Exception(string.Format(Resources.EnrollNotActiveLogError, r.ID)));

                        Result.Completed = false;
                        return;
                    }

                    if (useRestApi == false)
                    {
                        // Credentials come from TestUserName and from TestUserPassword after
                        // MonitoringHelper.UnprotectString.
                        channelFactory.CreateChannelFactory(ContainerSettings.ContainerParams, ContainerSettings.ContainerParams.GetStringValue("TestUserName"), MonitoringHelper.UnprotectString(ContainerSettings.ContainerParams.GetStringValue("TestUserPassword")));

                        // Second, a server check: the CA entry is matched by ID in the published
                        // policy, and a missing or inactive entry fails with the same message as
                        // the local check.
                        DSSCAPolicy ca = channelFactory.GetChannel().GetPolicy().CAPolicy.FirstOrDefault(x => x.ID == enrollId);
                        if (ca == null || ca.Active == false)
                        {
                            ExceptionList.Add(new Exception(string.Format(Resources.EnrollNotActiveLogError, enrollId)));

                            Result.Completed = false;
                            return;
                        }

                        Result.Completed = true;
                    }
                    else
                    {
                        // REST mode needs two steps: get an access token from the STS, then call
                        // the signature server with it.
                        string token;
                        // получим токен ...
                        using (var stsClient = new StsClient(new Common.Clients.Rest.RestClientOptions
                        {
                            BaseAddress = ContainerSettings.ContainerParams.GetStsRestAddress()
                        }))
                        {
                            // AppliesTo names the resource the token is requested for; a blank
                            // value is replaced by a URN built from the signature server
                            // application name.
                            string appliesTo = ContainerSettings.ContainerParams.GetStringValue("AppliesTo");
                            if (string.IsNullOrEmpty(appliesTo))
                            { 
                                // если ничего не указано, укажем универсальный приемник: urn:nortavio:dss:signserver:<SsApplicationName>
                                appliesTo = "urn:nortavio:dss:signserver:" + ContainerSettings.ContainerParams.GetSsApplicationName();
                            }

                            // RunSync blocks the test thread until the token request finishes. The
                            // request carries the client id, the unprotected client secret, the
                            // target resource and the test user's credentials.
                            token = AsyncHelper.RunSync(() => stsClient.GetAccessTokenForResouceAsync(
                               ContainerSettings.ContainerParams.GetStringValue("DssClientId"),
                               MonitoringHelper.UnprotectString(ContainerSettings.ContainerParams.GetStringValue("DssClientSecret")),
                               appliesTo,
                               ContainerSettings.ContainerParams.GetStringValue("TestUserName"),
                               MonitoringHelper.UnprotectString(ContainerSettings.ContainerParams.GetStringValue("TestUserPassword"))));
                        }

                        // теперь получим доступ к сервису SignServer по токену
                        using (var ssClient = new SignServerClient(new Common.Clients.Rest.RestClientOptions
                        { 
                            BaseAddress = ContainerSettings.ContainerParams.GetSsRestAddress()
                        }))
                        {
                            // The STS token authorizes this policy request.
                            DSSRestPolicy p = AsyncHelper.RunSync(() => ssClient.GetPolicyAsync(token));

                            DSSRestCAPolicy ca = p.CAPolicy.FirstOrDefault(x => x.ID == enrollId);
                            if (ca == null || ca.Active == false)
                            {
                                ExceptionList.Add(new Exception(string.Format(Resources.EnrollNotActiveLogError, enrollId)));

                                Result.Completed = false;
                                return;
                            }
                        }

                        // Reached only if the early return inside the using block did not fire, so
                        // the CA entry exists and is active.
                        Result.Completed = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the database, the token request or a network call,
                // is recorded with its message; Result.Completed is not set here.
                ExceptionList.Add(new Exception(string.Format(Resources.TestEnrollsLogError, ex.Message)));
            }
            finally
            {
                // In WCF mode the channel is closed on every exit from Test, including the early
                // returns above.
                if (useRestApi == false)
                {
                    channelFactory.CloseChannel();
                }
            }
        }

        public override bool MinModeSupported()
        {
            return false;
        }

        /// <summary>
        /// Fills the form from the configuration stored on the parent tree node.
        /// </summary>
        public override void LoadData()
        {
            testDescriptionTextBox.Text = friendlyDescription;

            TestConfiguration config = ((ITestNode)ParentFormView.ScopeNode).GetTestData();
            if (config.TestParams.Count != 0)
            {
                // This local enrollId hides the field. The text box is filled only when
                // TryGetIntValueFromConfig reports success.
                if (TryGetIntValueFromConfig(config, ParamStringName, out int enrollId, 0))
                {
                    enrollIdTextBox.Text = enrollId.ToString();
                }

                // The status is Actual whenever any parameters exist, even if the Id could not be
                // read.
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Actual);
            }
            else
            {
                // With no parameters the box is cleared and the status shows Undefined.
                enrollIdTextBox.Text = string.Empty;

                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Undefined);
            }

            // The type label always shows the fixed display name.
            testTypeLabel.Text = GetTestDisplayName();
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.MonitoringDssDependent;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.Skd;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        #endregion Реализация JobTester

        #region Инициализация формы

        private global::System.Windows.Forms.TextBox enrollIdTextBox;
        private global::System.Windows.Forms.Label idLabel;
        private global::System.Windows.Forms.Button saveButton;
        private global::System.Windows.Forms.Label statusLabel;
        private global::System.Windows.Forms.Label testDescriptionLabel;
        private global::System.Windows.Forms.TextBox testDescriptionTextBox;
        private global::System.Windows.Forms.Label testTypeLabel;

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
            this.idLabel = new System.Windows.Forms.Label();
            this.enrollIdTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(254, 10);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(257, 199);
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
            // idLabel
            // 
            this.idLabel.AutoSize = true;
            this.idLabel.Location = new System.Drawing.Point(17, 176);
            this.idLabel.Name = "idLabel";
            this.idLabel.Size = new System.Drawing.Size(104, 13);
            this.idLabel.TabIndex = 10;
            this.idLabel.Text = "ID обработчика УЦ";
            // 
            // enrollIdTextBox
            // 
            this.enrollIdTextBox.Location = new System.Drawing.Point(152, 173);
            this.enrollIdTextBox.Name = "enrollIdTextBox";
            this.enrollIdTextBox.Size = new System.Drawing.Size(180, 20);
            this.enrollIdTextBox.TabIndex = 11;
            this.enrollIdTextBox.TextChanged += new System.EventHandler(this.EnrollIdTextBoxTextChanged);
            // 
            // testDescriptionTextBox
            // 
            this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.testDescriptionTextBox.Location = new System.Drawing.Point(152, 42);
            this.testDescriptionTextBox.Multiline = true;
            this.testDescriptionTextBox.Name = "testDescriptionTextBox";
            this.testDescriptionTextBox.ReadOnly = true;
            this.testDescriptionTextBox.Size = new System.Drawing.Size(382, 112);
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
            // EnrollsTest
            // 
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.enrollIdTextBox);
            this.Controls.Add(this.idLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "EnrollsTest";
            this.Size = new System.Drawing.Size(560, 320);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Обработчик события Click на кнопке "Сохранить" формы
        /// </summary>
        /// <param name="sender">управляющий элемент контроллера отправляющий сообщение обработчику</param>
        /// <param name="e">параметры события</param>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            // Only positive integers pass: for example "0", "-3" or "abc" show the error box, and
            // nothing is saved.
            if (!int.TryParse(enrollIdTextBox.Text, out int enrollId) || enrollId <= 0)
            {
                MessageBox.Show(Resources.WrongEnrollID, Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ITestNode node = (ITestNode)ParentFormView.ScopeNode;

            // A new configuration replaces the node's data, so Id is the only parameter kept. The
            // raw text is stored rather than the parsed number, so spaces that TryParse accepts,
            // as in " 12", are saved as typed.
            TestConfiguration config = new TestConfiguration();

            config.TestName = node.GetName();
            config.TestType = GetConfigurationTypeName();

            config.TestParams.Add(ParamStringName, enrollIdTextBox.Text);

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            // The node receives the configuration after the status already reads Saved.
            node.LoadTestData(config);
        }

        private void EnrollIdTextBoxTextChanged(object sender, EventArgs e)
        {
            // Any text change marks the parameters Edited. LoadData sets its own status after
            // filling the box, so the Edited set by its fill is overwritten there.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Edited);
        }
        #endregion Component Designer generated code

        #endregion Инициализация формы

    }
}
