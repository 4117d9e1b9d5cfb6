/*
 * Runs a license check against the DSS signature service and also provides the editor for its
 * settings. The constructor that takes configuration reads three parameters: the warning delta,
 * the time scale and the remaining-user threshold. Test then loads the licenses through
 * DSSLicenseManager, adds errors and warnings to ExceptionList and sets Result.Completed. The
 * parameterless constructor builds the form. LoadData copies saved parameters into the controls,
 * SaveButtonClick validates them and passes a new TestConfiguration to the parent node, and every
 * edit marks the status as not saved.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NortaVio.DSS.Common.Enrollment;
using NortaVio.DSS.Common.Utils.License; 
using NortaVio.DSS.Common.Utils.License.SignatureServer;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.SignatureServer.Managers.License;
using NortaVio.DSS.SignatureServer.Managers.Configuration;
using Microsoft.ManagementConsole;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    class SsLicenseTest : TestBase
    {
        /// <summary>
        /// Parameter keys shared by the constructor, LoadData and SaveButtonClick; a key renamed in
        /// one place stops the others from finding the stored value.
        /// </summary>
        const string ParamCountUserExpirationStringName = "UserCount";
        const string ParamDeltaStringName = "delta";
        const string ParamScaleStringName = "scale";
        /// <summary>
        /// Warning threshold for remaining user slots; with 0 the warning branch in Test can never
        /// fire, because any remaining count of 1 or more is already above it.
        /// </summary>
        private readonly int userCount;

        #region Параметры теста
        private TextBox licenseUserCountTextBox;
        private Label licenseUserCountLabel;
        #endregion Параметры теста

        #region Сервисные поля
        private Button saveButton;
        private Label statusLabel;
        private Label testDescriptionLabel;
        private TextBox testDescriptionTextBox;
        private Label testTypeLabel;
        private ComboBox timeScaleComboBox;
        private Label licenseDeltaLabel;
        private TextBox licenseDeltaTextBox;
        private Label label1;
        #endregion Сервисные поля
        
        private readonly string displayName = "Тест лицензий Сервиса Подписи DSS";
        /// <summary>
        /// Converts WarningDeltaIntValue into a span using CurrentScale, with a month taken as 30
        /// days and a year as 365 days, so 2 months gives 60 days.
        /// </summary>
        protected TimeSpan WarningDelta
        {
            get
            {
                // Срок действия лицензии (дата) - предупреждение за N часов/дней/месяцев/лет
                if (CurrentScale == TimeScale.Hours)
                {
                    return new TimeSpan(WarningDeltaIntValue, 0, 0);
                }
                if (CurrentScale == TimeScale.Days)
                {
                    return new TimeSpan(WarningDeltaIntValue, 0, 0, 0);
                }
                if (CurrentScale == TimeScale.Months)
                {
                    return new TimeSpan(WarningDeltaIntValue * 30, 0, 0, 0); // Неточно
                }
                if (CurrentScale == TimeScale.Years)
                {
                    return new TimeSpan(WarningDeltaIntValue * 365, 0, 0, 0); // Неточно
                }

                // Reached for any other scale value; when called from Test this is caught there
                // and reported as an error.
                throw new ArgumentNullException("CurrentScale");
            }
        }

        /// <summary>
        /// Days is kept only by the parameterless constructor; the configuration constructor
        /// replaces it with the stored scale.
        /// </summary>
        protected TimeScale CurrentScale = TimeScale.Days;
        protected int WarningDeltaIntValue;

        readonly string friendlyDescription = Resources.SsLicenceTestTestDescription;

        public SsLicenseTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
            GetIntValueFromConfig(testConfiguration, ParamDeltaStringName, out WarningDeltaIntValue);
            string scaleStr;
            GetStringValueFromConfig(testConfiguration, ParamScaleStringName, out scaleStr);
            // The parsed scale decides the unit that WarningDelta uses during Test.
            CurrentScale = TimeScale.GetTypeByName(scaleStr);

            #region Параметры теста
            TryGetIntValueFromConfig(testConfiguration, ParamCountUserExpirationStringName, out userCount);
            #endregion Параметры теста
        }

        /// <summary>
        /// Used for the editor form; the test parameters keep their defaults here: the Days scale,
        /// a delta of 0 and 0 users.
        /// </summary>
        public SsLicenseTest()
        {
            InitializeComponent();
        }

        public override void Init()
        {
        }

        public override void Test()
        {
            try
            {
                string siteId;
                // A container without a SiteId entry uses site "1".
                if (!ContainerSettings.ContainerParams.TryGetValue("SiteId", out siteId))
                    siteId = "1";
                string displaySsName = ContainerSettings.ContainerParams.GetStringValue("SsDisplayName");
                SignServerRegManager regManager = new SignServerRegManager();
                // The registration manager must be initialised before the license manager is built
                // on it, since licenses are read through it.
                regManager.Init(siteId, displaySsName, false);
                using (DSSLicenseManager licManager = new DSSLicenseManager(regManager))
                {
                    licManager.Initialize();

                    // Having no licenses is treated as a failure; the exception goes to the catch
                    // below, so Result.Completed is not assigned.
                    if (licManager.LicensesInfos.Count == 0)
                    {
                        throw new Exception(Resources.NoLicenceFound);
                    }

                    //проверка срока действия лицензии на сервис
                    bool success = true;
                    // An expired license adds an error and fails the test; one expiring within the
                    // window only adds a warning. With a 7-day delta and expiry in 3 days, the
                    // result is a warning.
                    foreach (SignServerLicenseInfo licenseInfo in licManager.LicensesInfos)
                    {
                        if (DateTime.Now > licenseInfo.ExpireDate)
                        {
                            ExceptionList.Add(new Exception(string.Format(
                                Resources.LicenseExpiredOrNotFoundError,
                                licenseInfo.ProductType,
                                licenseInfo.SerialNumber)));
                            success = false;
                        }
                        else if (DateTime.Now + WarningDelta > licenseInfo.ExpireDate)
                        {
                            ExceptionList.Add(new WarningException(string.Format(
                                Resources.LicenseExpiredWarning,
                                licenseInfo.ProductType, WarningDeltaIntValue, CurrentScale, licenseInfo.SerialNumber)));
                        }
                    }

                    //проверка оставшегося количества пользователей в лицензии сервиса
                    int assignUserCount = licManager.AssignedUsersNumber;
                    // For example, a maximum of 100 with 95 assigned leaves 5: a warning when
                    // userCount is 10, and an error once all 100 are assigned.
                    var remainingUserCount = licManager.MaxTotalUsersNumber - assignUserCount;
                    if (remainingUserCount < 1)
                    {
                        ExceptionList.Add(new Exception(String.Format(Resources.LicenseUserCountExiperdError, "DSS STS")));
                        success = false;
                    }
                    else if (remainingUserCount <= userCount)
                    {
                        ExceptionList.Add(new WarningException(String.Format(Resources.LicenseUserCountExiperdWarning, "DSS STS", userCount)));
                    }
                    // Only errors clear success, so a run with warnings alone still completes.
                    Result.Completed = success;
                }
            }
            catch (Exception e)
            {
                // Any failure while reading or checking licenses becomes one error entry, and
                // Result.Completed keeps its previous value.
                ExceptionList.Add(new Exception(string.Format(Resources.SsLicenseTestLogError, e)));
            }
        }

        /// <summary>
        ///     Возвращает признак поддержки тестом минимального режима тестирования.
        /// </summary>
        public override bool MinModeSupported()
        {
            return false;
        }

        public override void LoadData()
        {
            testDescriptionTextBox.Text = friendlyDescription;
            //заполнение списка с единицами даты
            timeScaleComboBox.Items.Add (TimeScale.Hours);
            timeScaleComboBox.Items.Add (TimeScale.Days);
            timeScaleComboBox.Items.Add (TimeScale.Months);
            timeScaleComboBox.Items.Add (TimeScale.Years);
            // Changing the selection fires the SelectedIndexChanged handler; the status label is
            // rewritten further down, so that has no lasting effect.
            timeScaleComboBox.SelectedItem = TimeScale.Days; //по умолчанию дни
            // The saved parameters come from the parent scope node, not from the fields filled by
            // the constructor.
            TestConfiguration currentTestConfiguration = ((ITestNode)ParentFormView.ScopeNode).GetTestData();

            // Any stored parameter counts as a configured test; each control is filled only when
            // its own key is present and parses.
            if (currentTestConfiguration.TestParams.Count > 0) // Тест настроен, значения параметров теста имеются
            {
                #region Параметры теста

                int value;
                if (TryGetIntValueFromConfig(currentTestConfiguration, ParamCountUserExpirationStringName, out value))
                {
                    licenseUserCountTextBox.Text = value.ToString();
                }
                
                int delta;
                if (TryGetIntValueFromConfig(currentTestConfiguration, ParamDeltaStringName, out delta))
                {
                    licenseDeltaTextBox.Text = delta.ToString();
                }

                string timeScale;
                if (TryGetStringValueFromConfig(currentTestConfiguration, ParamScaleStringName, out timeScale))
                {
                    timeScaleComboBox.SelectedItem = TimeScale.GetTypeByName(timeScale);
                }

                #endregion Параметры теста
                // The status is set last because filling the text boxes fires their change
                // handlers, which set NotSaved.
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Synchro);
            }
            else // Тест не настроен, создается с параметрами этого теста
            {
                #region Параметры теста

                // Only the user count box is cleared; the delta box keeps whatever text it had.
                licenseUserCountTextBox.Text = "";

                #endregion Параметры теста
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplete);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }


        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.LicenceSigningPack;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.DSSvsSignsService;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        #region Component Designer generated code
        /// <summary>
        /// Inclusive upper bound for the warning delta accepted by SaveButtonClick, so the valid
        /// range is 1 to 1000.
        /// </summary>
        private const int MaximumDeltaValue = 1000;

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.licenseUserCountLabel = new System.Windows.Forms.Label();
            this.licenseUserCountTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.timeScaleComboBox = new System.Windows.Forms.ComboBox();
            this.licenseDeltaLabel = new System.Windows.Forms.Label();
            this.licenseDeltaTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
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
            this.saveButton.Location = new System.Drawing.Point(373, 253);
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
            // licenseUserCountLabel
            // 
            this.licenseUserCountLabel.Location = new System.Drawing.Point(25, 227);
            this.licenseUserCountLabel.Name = "licenseUserCountLabel";
            this.licenseUserCountLabel.Size = new System.Drawing.Size(226, 31);
            this.licenseUserCountLabel.TabIndex = 10;
            this.licenseUserCountLabel.Text = "Сообщать об окончании числа оставшихся пользователей в лицензии за";
            // 
            // licenseUserCountTextBox
            // 
            this.licenseUserCountTextBox.Location = new System.Drawing.Point(272, 231);
            this.licenseUserCountTextBox.Name = "licenseUserCountTextBox";
            this.licenseUserCountTextBox.Size = new System.Drawing.Size(86, 20);
            this.licenseUserCountTextBox.TabIndex = 11;
            this.licenseUserCountTextBox.TextChanged += new System.EventHandler(this.EnrollIdTextBoxTextChanged);
            // 
            // testDescriptionTextBox
            // 
            this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.testDescriptionTextBox.Location = new System.Drawing.Point(152, 42);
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
            // timeScaleComboBox
            // 
            this.timeScaleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.timeScaleComboBox.FormattingEnabled = true;
            this.timeScaleComboBox.Location = new System.Drawing.Point(364, 204);
            this.timeScaleComboBox.Name = "timeScaleComboBox";
            this.timeScaleComboBox.Size = new System.Drawing.Size(84, 21);
            this.timeScaleComboBox.TabIndex = 21;
            this.timeScaleComboBox.SelectedIndexChanged += new System.EventHandler(this.TimeScaleComboBoxSelectedIndexChanged);

            // 
            // licenseDeltaLabel
            // 
            this.licenseDeltaLabel.AutoSize = true;
            this.licenseDeltaLabel.Location = new System.Drawing.Point(25, 207);
            this.licenseDeltaLabel.Name = "licenseDeltaLabel";
            this.licenseDeltaLabel.Size = new System.Drawing.Size(226, 13);
            this.licenseDeltaLabel.TabIndex = 20;
            this.licenseDeltaLabel.Text = "Сообщать об истечении срока действия за";
            // 
            // licenseDeltaTextBox
            // 
            this.licenseDeltaTextBox.Location = new System.Drawing.Point(272, 205);
            this.licenseDeltaTextBox.Name = "licenseDeltaTextBox";
            this.licenseDeltaTextBox.Size = new System.Drawing.Size(86, 20);
            this.licenseDeltaTextBox.TabIndex = 19;
            this.licenseDeltaTextBox.TextChanged += new System.EventHandler(this.LicenseDeltaTextBoxTextChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(364, 234);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(101, 16);
            this.label1.TabIndex = 24;
            this.label1.Text = "пользователей";
            // 
            // SsLicenseTest
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.timeScaleComboBox);
            this.Controls.Add(this.licenseDeltaLabel);
            this.Controls.Add(this.licenseDeltaTextBox);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.licenseUserCountTextBox);
            this.Controls.Add(this.licenseUserCountLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "SsLicenseTest";
            this.Size = new System.Drawing.Size(560, 320);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Component Designer generated code
        
        /// <summary>
        /// Отправка измененных в форме параметров тестирования в код теста для
        /// дальнейшей их обработки в методе <see cref="Test"/>.
        /// </summary>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            int number;
            // The user count must parse as a positive integer; "0" or "abc" is rejected and
            // nothing is saved.
            if (!int.TryParse(licenseUserCountTextBox.Text, out number) || number <= 0)
            {
                MessageBox.Show(String.Format(Resources.WrongUserCount, MaximumDeltaValue), Resources.ErrorMessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            ITestNode parentView = (ITestNode)ParentFormView.ScopeNode;

            var parameters = new TestConfiguration();

            parameters.TestName = parentView.GetName();
            parameters.TestType = GetConfigurationTypeName();

            int delta;
            // A delta of 1000 is accepted and 1001 is rejected; returning here leaves the parent
            // node's configuration unchanged.
            if (!int.TryParse(licenseDeltaTextBox.Text, out delta) || delta > MaximumDeltaValue || delta < 1)
            {
                MessageBox.Show(String.Format(Resources.WrongDeltaValue, MaximumDeltaValue), Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Values are stored as the raw text and parsed again by the constructor and LoadData;
            // the scale goes back through TimeScale.GetTypeByName.
            parameters.TestParams.Add(ParamDeltaStringName, licenseDeltaTextBox.Text);
            parameters.TestParams.Add(ParamCountUserExpirationStringName, licenseUserCountTextBox.Text);
            parameters.TestParams.Add(ParamScaleStringName, timeScaleComboBox.SelectedItem.ToString());

            // Status becomes Changed before the parameters are handed to the parent node to store.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
            parentView.LoadTestData(parameters);
        }

        /// <summary>
        /// Any edit in the user count box marks the parameters as not yet saved.
        /// </summary>
        private void EnrollIdTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.NotSaved);
        }

        private void LicenseDeltaTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.NotSaved);
        }

        private void TimeScaleComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.NotSaved);
        }

        private void LicenceTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.NotSaved);
        }

    }
}
