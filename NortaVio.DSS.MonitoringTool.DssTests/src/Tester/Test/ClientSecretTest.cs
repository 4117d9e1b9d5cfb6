/*
 * Checks OAuth client secrets in the identity service database and reports those that are expired
 * or about to expire. The two-argument constructor reads and validates the "delta" and "scale"
 * parameters for a test run. The parameterless constructor builds the settings editor; LoadData
 * fills it from the node's stored data, and the save handler validates the input and writes a new
 * TestConfiguration back to the node. Test resolves the site and STS name and calls
 * ValidateClientSecret, which adds warnings and errors to ExceptionList and sets Result.Completed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Tester.Test;
using NortaVio.DSS.Identity.Services.Managers;
using NortaVio.DSS.Identity.EntityFramework.Store;
using NortaVio.DSS.Identity.Web.Protocols.Oauth.Store;
using NortaVio.DSS.Identity.Web.Protocols.Oauth.Managers;
using Microsoft.Win32;
using NortaVio.DSS.Common.Utils.Extensions;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class ClientSecretTest : TestBase
    {
        private const string DeltaParamStringName = "delta";
        private const string ScaleParamStringName = "scale";
        /// <summary>
        /// Upper bound for the delta, checked both when loading a test run and when saving from the
        /// editor; the lower bound is 1, so "0" and "1001" are rejected and "1000" is accepted.
        /// </summary>
        private const int MaximumDeltaValue = 1000;

        private readonly int warningDeltaIntValue;

        /// <summary>
        /// Turns the integer delta into a span using the current scale, with months counted as 30
        /// days and years as 365, so delta 2 with Months gives 60 days. Any other scale throws.
        /// </summary>
        protected TimeSpan WarningDelta
        {
            get
            {
                if (currentScale == TimeScale.Hours)
                    return new TimeSpan(warningDeltaIntValue, 0, 0);
                if (currentScale == TimeScale.Days)
                    return new TimeSpan(warningDeltaIntValue, 0, 0, 0);
                if (currentScale == TimeScale.Months)
                    return new TimeSpan(warningDeltaIntValue * 30, 0, 0, 0);
                if (currentScale == TimeScale.Years)
                    return new TimeSpan(warningDeltaIntValue * 365, 0, 0, 0);

                throw new ArgumentNullException("currentScale");
            }
        }

        /// <summary>
        /// Days is the default; only the configuration constructor replaces it with the stored
        /// "scale".
        /// </summary>
        private readonly TimeScale currentScale = TimeScale.Days;
        private readonly string displayName = "Тест проверки срока действия ClientSecret";
        private readonly string friendlyDescription = Properties.Resources.ClientSecretTestDescription;

        private Button saveButton;
        private Label statusLabel;
        private TextBox testDescriptionTextBox;
        private Label testTypeLabel;
        private ComboBox timeScaleComboBox;

        private Label warningPeriodLabel;
        private TextBox warningPeriodTestBox;
        private GroupBox descriptionGroupBox;


        /// <summary>
        /// Any failure while reading or checking parameters, including from GetTypeByName, is
        /// rethrown as a plain Exception that keeps only the inner message inside the
        /// TestParamsError text.
        /// </summary>
        public ClientSecretTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
            try
            {
                string warningDeltaStrValue;
                GetStringValueFromConfig(testConfiguration, DeltaParamStringName, out warningDeltaStrValue);

                //Проверим дельту.
                if (!Int32.TryParse(warningDeltaStrValue, out warningDeltaIntValue)
                    || warningDeltaIntValue > MaximumDeltaValue
                    || warningDeltaIntValue < 1)
                    throw new ArgumentException(String.Format(Properties.Resources.ParamIsNotValidIntError,
                        DeltaParamStringName));


                string scaleStrValue;
                GetStringValueFromConfig(testConfiguration, ScaleParamStringName, out scaleStrValue);

                currentScale = TimeScale.GetTypeByName(scaleStrValue);
            }
            catch (Exception exc)
            {
                throw new Exception(String.Format(Properties.Resources.TestParamsError, exc.Message));
            }
        }

        /// <summary>
        /// Builds only the controls; the parameter values are shown later by LoadData.
        /// </summary>
        public ClientSecretTest()
        {
            InitializeComponent();
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.INFO_SERVICE;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.TestSetTypeDssAll;
        }

        public override bool MinModeSupported()
        {
            return false;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        /// <summary>
        /// Items are added before stored values are applied, so that SelectedItem can match one of
        /// them. Setting the text box and combo box raises their change handlers, which mark the
        /// status Modified; the status assignments at the end of each branch run afterwards and
        /// overwrite that.
        /// </summary>
        public override void LoadData()
        {
            timeScaleComboBox.Items.Add(TimeScale.Hours);
            timeScaleComboBox.Items.Add(TimeScale.Days);
            timeScaleComboBox.Items.Add(TimeScale.Months);
            timeScaleComboBox.Items.Add(TimeScale.Years);
            timeScaleComboBox.SelectedItem = TimeScale.Days;

            //Получаем настройки теста.
            var testConfiguration = ((ITestNode)ParentFormView.ScopeNode).GetTestData();

            testDescriptionTextBox.Text = friendlyDescription;
            if (testConfiguration.TestParams.Count != 0)
            {
                string warningDelta;
                // Only keys that are present update the controls, so a missing scale leaves Days
                // selected.
                if (TryGetStringValueFromConfig(testConfiguration, DeltaParamStringName, out warningDelta))
                    warningPeriodTestBox.Text = warningDelta;

                string strScale;
                if (TryGetStringValueFromConfig(testConfiguration, ScaleParamStringName, out strScale))
                    timeScaleComboBox.SelectedItem = TimeScale.GetTypeByName(strScale);

                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                warningPeriodTestBox.Text = "";
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Empty);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }


        public override void Init()
        {
        }

        /// <summary>
        /// SiteId falls back to "1" when the container parameters lack it.
        /// </summary>
        public override void Test()
        {
            var stsApplicationName = ContainerSettings.ContainerParams.GetStringValue("StsDisplayName");

            string siteId;
            if (!ContainerSettings.ContainerParams.TryGetValue("SiteId", out siteId))
                siteId = "1";

            ValidateClientSecret(siteId, stsApplicationName, WarningDelta);
        }

        /// <summary>
        /// The registry manager must be initialised first because the database context is built
        /// from its connection string.
        /// </summary>
        private void ValidateClientSecret(string siteId, string stsApplicationName, TimeSpan warningTimeSpan)
        {
            var stsRegistryManager = new StsRegistryManager();
            stsRegistryManager.Init(siteId, stsApplicationName, false);

            using (var stsDbContext = new OauthIdentityServiceDbContext(stsRegistryManager.ConnectionString))
            using (var clientStore = new OauthClientStore(stsDbContext))
            {
                // Starts true and is ANDed per client below, so a single failing client makes the
                // whole result false.
                Result.Completed = true;
                using (var clinetManager = new OauthClientManager(clientStore))
                {
                    // Blocks on the async query so the test stays synchronous.
                    var clients = AsyncHelper.RunSync(() => clinetManager.GetAllClientsAsync());

                    foreach (var client in clients)
                    {
                        // Флаг наличия действующего секрета
                        bool noSecretsFlag = false;

                        //Если вообще нет секретов.
                        if (client.ClientSecrets.Count == 0)
                        {
                            // A client with no secrets at all counts as passing and produces no
                            // message.
                            noSecretsFlag = true;
                        }

                        foreach (var secret in client.ClientSecrets)
                        {
                            // Если задана бесконечность
                            if (!secret.Expiration.HasValue || secret.Expiration.GetValueOrDefault() == DateTimeOffset.MinValue)
                            {
                                noSecretsFlag = true;
                                continue;
                            }

                            //Если уже истек.
                            if (DateTimeOffset.UtcNow > secret.Expiration)
                            {
                                // Надо поискать остальные секреты
                                continue;
                            }

                            //Если подходит по времени
                            if (DateTimeOffset.UtcNow + warningTimeSpan > secret.Expiration)
                            {
                                // For example, with delta 7 in Days, a secret expiring in 3 days
                                // falls inside now+7d and gets a warning but still counts as
                                // usable. Each such secret adds its own warning, and the message
                                // shows the raw delta and scale, not the computed span.
                                ExceptionList.Add(new WarningException(string.Format(Properties.Resources.ClientSecretExpireWarning, client.ClientId, warningDeltaIntValue, currentScale)));
                                noSecretsFlag = true;
                                continue;
                            }

                            // Still valid beyond the warning window.
                            noSecretsFlag = true;
                        }

                        // Все секреты кончились
                        if (!noSecretsFlag)
                            ExceptionList.Add(new Exception(string.Format(Properties.Resources.ClientSecretExpireError, client.ClientId)));

                        Result.Completed &= noSecretsFlag;
                    }
                }
            }
        }

        /// <summary>
        /// Layout is suspended while the controls are configured and resumed at the end, so that
        /// layout runs once.
        /// </summary>
        private void InitializeComponent()
        {
            testDescriptionTextBox = new System.Windows.Forms.TextBox();
            statusLabel = new System.Windows.Forms.Label();
            saveButton = new System.Windows.Forms.Button();
            warningPeriodLabel = new System.Windows.Forms.Label();
            testTypeLabel = new System.Windows.Forms.Label();
            warningPeriodTestBox = new System.Windows.Forms.TextBox();
            timeScaleComboBox = new System.Windows.Forms.ComboBox();
            descriptionGroupBox = new System.Windows.Forms.GroupBox();
            descriptionGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // testDescriptionTextBox
            // 
            testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            testDescriptionTextBox.Location = new System.Drawing.Point(6, 19);
            testDescriptionTextBox.Multiline = true;
            testDescriptionTextBox.Name = "testDescriptionTextBox";
            testDescriptionTextBox.ReadOnly = true;
            testDescriptionTextBox.Size = new System.Drawing.Size(414, 98);
            testDescriptionTextBox.TabIndex = 14;
            // 
            // statusLabel
            // 
            statusLabel.AutoSize = true;
            statusLabel.Location = new System.Drawing.Point(17, 233);
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new System.Drawing.Size(40, 13);
            statusLabel.TabIndex = 13;
            statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            saveButton.Location = new System.Drawing.Point(359, 228);
            saveButton.Name = "saveButton";
            saveButton.Size = new System.Drawing.Size(81, 23);
            saveButton.TabIndex = 12;
            saveButton.Text = "Сохранить";
            saveButton.UseVisualStyleBackColor = true;
            saveButton.Click += new System.EventHandler(SaveButtonClick);
            // 
            // warningPeriodLabel
            // 
            warningPeriodLabel.AutoSize = true;
            warningPeriodLabel.Location = new System.Drawing.Point(17, 179);
            warningPeriodLabel.Name = "warningPeriodLabel";
            warningPeriodLabel.Size = new System.Drawing.Size(143, 13);
            warningPeriodLabel.TabIndex = 10;
            warningPeriodLabel.Text = "Сообщать об истечении за";
            // 
            // testTypeLabel
            // 
            testTypeLabel.AutoSize = true;
            testTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                204);
            testTypeLabel.Location = new System.Drawing.Point(17, 10);
            testTypeLabel.Name = "testTypeLabel";
            testTypeLabel.Size = new System.Drawing.Size(27, 13);
            testTypeLabel.TabIndex = 9;
            testTypeLabel.Text = "тип";
            // 
            // warningPeriodTestBox
            // 
            warningPeriodTestBox.Location = new System.Drawing.Point(20, 195);
            warningPeriodTestBox.Name = "warningPeriodTestBox";
            warningPeriodTestBox.Size = new System.Drawing.Size(75, 20);
            warningPeriodTestBox.TabIndex = 8;
            warningPeriodTestBox.TextChanged += new System.EventHandler(WarningPeriodTestBoxTextChanged);
            // 
            // timeScaleComboBox
            // 
            timeScaleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            timeScaleComboBox.FormattingEnabled = true;
            timeScaleComboBox.Location = new System.Drawing.Point(101, 195);
            timeScaleComboBox.Name = "timeScaleComboBox";
            timeScaleComboBox.Size = new System.Drawing.Size(89, 21);
            timeScaleComboBox.TabIndex = 15;
            timeScaleComboBox.SelectedIndexChanged += new System.EventHandler(TimeScaleComboBoxSelectedIndexChanged);
            // 
            // descriptionGroupBox
            // 
            descriptionGroupBox.Controls.Add(testDescriptionTextBox);
            descriptionGroupBox.Location = new System.Drawing.Point(20, 40);
            descriptionGroupBox.Name = "descriptionGroupBox";
            descriptionGroupBox.Size = new System.Drawing.Size(426, 123);
            descriptionGroupBox.TabIndex = 16;
            descriptionGroupBox.TabStop = false;
            descriptionGroupBox.Text = "Описание";
            // 
            // ClientSecretTest
            // 
            Controls.Add(descriptionGroupBox);
            Controls.Add(timeScaleComboBox);
            Controls.Add(statusLabel);
            Controls.Add(saveButton);
            Controls.Add(warningPeriodLabel);
            Controls.Add(testTypeLabel);
            Controls.Add(warningPeriodTestBox);
            Name = "ClientSecretTest";
            Size = new System.Drawing.Size(560, 337);
            descriptionGroupBox.ResumeLayout(false);
            descriptionGroupBox.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }


        /// <summary>
        /// Any edit marks the parameters as changed but not saved; nothing is stored until Save is
        /// pressed.
        /// </summary>
        private void WarningPeriodTestBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Modified);
        }

        /// <summary>
        /// Builds a fresh configuration from the controls and hands it to the tree node, replacing
        /// its stored parameters.
        /// </summary>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            var testNode = (ITestNode)ParentFormView.ScopeNode;

            var testConfig = new TestConfiguration();
            testConfig.TestName = testNode.GetName();
            testConfig.TestType = GetConfigurationTypeName();
            // This local hides the field and is used only for the range check; the raw text, not
            // the parsed number, is what gets stored.
            int warningDeltaIntValue;
            // Same 1..1000 rule as the configuration constructor; on failure a message is shown
            // and the node's data is left untouched.
            if (!Int32.TryParse(warningPeriodTestBox.Text, out warningDeltaIntValue)
                || warningDeltaIntValue > MaximumDeltaValue
                || warningDeltaIntValue < 1)
            {
                MessageBox.Show(String.Format(Properties.Resources.WrongDeltaValue, MaximumDeltaValue),
                    Properties.Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            testConfig.TestParams.Add(DeltaParamStringName, warningPeriodTestBox.Text);
            // The scale is stored by its string form, which LoadData and the constructor read back
            // through TimeScale.GetTypeByName.
            testConfig.TestParams.Add(ScaleParamStringName, timeScaleComboBox.SelectedItem.ToString());

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            testNode.LoadTestData(testConfig);
        }

        /// <summary>
        /// Changing the scale marks the parameters as modified, just like editing the delta.
        /// </summary>
        private void TimeScaleComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Modified);
        }
    }
}
