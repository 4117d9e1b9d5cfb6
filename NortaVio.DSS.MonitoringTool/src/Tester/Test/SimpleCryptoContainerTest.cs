/*
 * Checks how long the key in one named key container stays valid, and also serves as the editor
 * panel for that check's settings. The configuration constructor reads the provider name, provider
 * type, container name, warning period, time scale and machine-store flag, and Test uses them to
 * open the container through the native crypto provider and compare the key's end date with the
 * current time. The parameterless constructor builds the controls. LoadData fills them from the
 * scope node's test data, and SaveButtonClick validates them and hands a new TestConfiguration
 * back to the node. Failures and warnings go to ExceptionList, and Result.Completed is set only
 * when no entry there is a hard error.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    // Тест срока действия ключа в указанном криптоконтейнере.
    internal class SimpleCryptoContainerTest : TestBase
    {
        /// <summary>
        /// These keys are shared by the constructor, LoadData and SaveButtonClick, so a saved
        /// parameter is read back only if the same key is used on both sides.
        /// </summary>
        private const string ParamProvNameName = "ProvName";
        private const string ParamProvTypeName = "ProvType";
        private const string ParamContainerName = "ContainerName";

        private const string DeltaParamStringName = "delta";
        private const string ScaleParamStringName = "scale";
        private const string MachineKeySetParamStringName = "MachineKeySet";
        
        /// <summary>
        /// Upper bound for the warning period, checked both when reading configuration and when
        /// saving it; the lower bound is 1.
        /// </summary>
        private const int MaximumDeltaValue = 1000;

        /// <summary>
        /// These values are filled only by the configuration constructor; the parameterless
        /// constructor leaves them at their defaults.
        /// </summary>
        private readonly string provName;
        private readonly uint provType;
        private readonly string containerName;
        private readonly bool machineKeySet;

        private System.Windows.Forms.Label provNameLabel;
        private System.Windows.Forms.TextBox provNameTextBox;
        private System.Windows.Forms.Label provTypeLabel;
        private System.Windows.Forms.TextBox provTypeTextBox;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label testDescriptionLabel;
        private System.Windows.Forms.TextBox testDescriptionTextBox;
        private System.Windows.Forms.Label testTypeLabel;
        private System.Windows.Forms.Label containerNamelabel;
        private System.Windows.Forms.TextBox containerNameTextBox;
        private System.Windows.Forms.ComboBox timeScaleComboBox;
        private System.Windows.Forms.Label warningPeriodLabel;
        private System.Windows.Forms.TextBox warningPeriodTestBox;
        private System.Windows.Forms.CheckBox machineKeySetCheckBox;

        /// <summary>
        /// Turns the integer count and scale into a TimeSpan, taking a month as 30 days and a year
        /// as 365 days; for example 2 with Months gives 60 days. A scale that matches none of the
        /// four throws.
        /// </summary>
        protected TimeSpan WarningDelta
        {
            get
            {
                if (CurrentScale == TimeScale.Hours)
                    return new TimeSpan(WarningDeltaIntValue, 0, 0);
                if (CurrentScale == TimeScale.Days)
                    return new TimeSpan(WarningDeltaIntValue, 0, 0, 0);
                if (CurrentScale == TimeScale.Months)
                    return new TimeSpan(WarningDeltaIntValue * 30, 0, 0, 0);
                if (CurrentScale == TimeScale.Years)
                    return new TimeSpan(WarningDeltaIntValue * 365, 0, 0, 0);
                throw new ArgumentNullException("CurrentScale"); 
            }
        }

        /// <summary>
        /// After the configuration constructor this holds a value from 1 to MaximumDeltaValue.
        /// </summary>
        protected int WarningDeltaIntValue;

        private readonly string displayName = "Тест указанного криптоконтейнера ключа";
        private readonly string friendlyDescription = Resources.SimpleCryptoContainerTestDescription;
        protected TimeScale CurrentScale = TimeScale.Days;


        /// <summary>
        /// Reads and checks every parameter at construction, so a bad configuration fails here
        /// rather than inside Test.
        /// </summary>
        public SimpleCryptoContainerTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
            GetStringValueFromConfig(testConfiguration, ParamProvNameName, out provName);

            string provTypeStr;
            // ProvType is required: if it is missing the parse is skipped by short-circuit, and
            // both a missing value and a value that is not an unsigned integer throw.
            if (!TryGetStringValueFromConfig(
                testConfiguration, ParamProvTypeName, out provTypeStr) ||
                !uint.TryParse(provTypeStr, out provType))
                throw new ArgumentException(
                    String.Format(Resources.CanNotReadParamError, ParamProvTypeName));

            GetStringValueFromConfig(testConfiguration, ParamContainerName, out containerName);

            string deltaStringValue;
            // When the parameter is absent the period defaults to "1".
            TryGetStringValueFromConfig(testConfiguration, DeltaParamStringName, out deltaStringValue, "1");
            // Values such as "0", "1001" or "abc" are rejected with the same error.
            if (!int.TryParse(deltaStringValue, out WarningDeltaIntValue) || WarningDeltaIntValue > MaximumDeltaValue || WarningDeltaIntValue < 1)
                throw new ArgumentException(String.Format(Resources.ParamIsNotValidIntError, DeltaParamStringName));

            string scaleStringValue;
            // Scale defaults to the name of Days, which GetTypeByName maps back to the scale
            // object.
            TryGetStringValueFromConfig(testConfiguration, ScaleParamStringName, out scaleStringValue, TimeScale.Days.ToString());
            CurrentScale = TimeScale.GetTypeByName(scaleStringValue);

            TryGetBoolValueFromConfig(testConfiguration, MachineKeySetParamStringName, out machineKeySet);
        }

        /// <summary>
        /// Used for the settings panel. Only the controls are created here, and the configuration
        /// fields stay empty.
        /// </summary>
        public SimpleCryptoContainerTest()
        {
            InitializeComponent();
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.Dss | LicenceTestType.CaRa | LicenceTestType.CaCa | LicenceTestType.Tsp | LicenceTestType.Ocsp | LicenceTestType.Svs;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.General;
        }

        public override bool MinModeSupported()
        {
            return true;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        /// <summary>
        /// Has nothing to prepare, because all parameters are read in the constructor.
        /// </summary>
        public override void Init()
        {
        }

        public override void Test()
        {
            // Created before the try block so that the finally block can inspect the handle even
            // when acquisition fails.
            SafeCryptProviderHandle hProv = new SafeCryptProviderHandle();
            try
            {
                // CRYPT_SILENT tells the provider not to show any user interface, which an
                // unattended monitoring run needs.
                NativeConstants.CryptContextFlags dwFlags =
                    NativeConstants.CryptContextFlags.CRYPT_SILENT;

                // Selects the computer's key store instead of the current user's.
                if (machineKeySet)
                    dwFlags |= NativeConstants.CryptContextFlags.CRYPT_MACHINE_KEYSET;

                // On failure the Win32 error code is wrapped in a CryptographicException. The
                // catch below records that exception as a hard error.
                if (!NativeMethods.CryptAcquireContext(
                    out hProv,
                    containerName,
                    provName,
                    provType,
                    (uint)dwFlags))
                    throw new System.Security.Cryptography.CryptographicException(
                        System.Runtime.InteropServices.Marshal.GetLastWin32Error());

                using (hProv)
                {
                    // If no lifetime is returned, or it has no end date, neither check runs and
                    // the test counts as passed.
                    var ppi = NativeMethods.GetKeyLifeTime(hProv);

                    if (ppi != null && ppi.HasNotAfter)
                    {
                        var notAfter = ppi.NotAfter.Value;
                        // Checked before the warning window, so an already expired key gives an
                        // error rather than a warning.
                        if (notAfter.CompareTo(DateTime.Now) < 0)
                        {
                            throw new Exception(String.Format(Resources.TestCryptoContainerLogError,
                                String.Format(Resources.CryptoContainerKeyExpiredError, containerName,
                                    provName, notAfter)));
                        }
                        // Example: with a period of 7 days and an end date 3 days from now, the
                        // end date is earlier than now plus 7 days, so a warning is raised.
                        if (notAfter.CompareTo(DateTime.Now + WarningDelta) < 0)
                        {
                            throw new WarningException(String.Format(Resources.TestCryptoContainerLogError,
                                String.Format(Resources.CryptoContainerKeyExpiredAt, containerName,
                                    provName, WarningDeltaIntValue, CurrentScale)));
                        }
                    }
                }
            }
            catch (WarningException wex)
            {
                // Kept as WarningException so that CheckWarningExceptions still treats the entry
                // as a warning.
                ExceptionList.Add(new WarningException(string.Format(Resources.TestCryptoContainerLogError, wex.Message)));
            }
            catch (Exception ex)
            {
                // Any other exception, including a failed container open, is recorded as a plain
                // Exception. That entry stops Result.Completed from being set.
                ExceptionList.Add(new Exception(string.Format(Resources.TestCryptoContainerLogError, ex.Message)));
            }
            finally
            {
                // Освобождаем криптопровайдер.
                if (!hProv.IsInvalid)
                {
                    hProv.Close();
                }
            }
            // Result.Completed is set only when the list is empty or holds warnings alone;
            // otherwise it is left as it was.
            if (CheckWarningExceptions())
                Result.Completed = true;
        }

        /// <summary>
        /// Fills the scale list with the four scales and selects Days by default, then overwrites
        /// the fields from the node's saved parameters when any exist.
        /// </summary>
        public override void LoadData()
        {
            testDescriptionTextBox.Text = friendlyDescription;
            timeScaleComboBox.Items.Add(TimeScale.Hours);
            timeScaleComboBox.Items.Add(TimeScale.Days);
            timeScaleComboBox.Items.Add(TimeScale.Months);
            timeScaleComboBox.Items.Add(TimeScale.Years);
            timeScaleComboBox.SelectedItem = TimeScale.Days;

            // The cast throws if the scope node does not implement ITestNode.
            TestConfiguration testData = ((ITestNode)this.ParentFormView.ScopeNode).GetTestData();
            if (testData.TestParams.Count != 0)
            {
                // Прочитать данные.
                string name;
                if (TryGetStringValueFromConfig(testData, ParamProvNameName, out name))
                {
                    provNameTextBox.Text = name;
                }
                string type;
                if (TryGetStringValueFromConfig(testData, ParamProvTypeName, out type))
                {
                    provTypeTextBox.Text = type;
                }
                string contName;
                if (TryGetStringValueFromConfig(testData, ParamContainerName, out contName))
                {
                    containerNameTextBox.Text = contName;
                }

                string delta;
                // A missing period leaves the box empty, which SaveButtonClick would reject until
                // the user enters a value.
                TryGetStringValueFromConfig(testData, DeltaParamStringName, out delta, string.Empty);
                warningPeriodTestBox.Text = delta;

                string scale;
                TryGetStringValueFromConfig(testData, ScaleParamStringName, out scale, TimeScale.Days.ToString());
                // Setting the text boxes and the selection fires the change handlers, which set
                // the status to Changed. The status is therefore set to Loaded only after all
                // fields have been filled.
                timeScaleComboBox.SelectedItem = TimeScale.GetTypeByName(scale);

                bool ms;
                TryGetBoolValueFromConfig(testData, MachineKeySetParamStringName, out ms);
                machineKeySetCheckBox.Checked = ms;

                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                // With no saved parameters, only the provider name is cleared and the status shows
                // the parameters as incomplete.
                provNameTextBox.Text = "";
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }

        /// <summary>
        /// Returns true when there are no entries or when every entry is a WarningException; a
        /// single other exception makes it false.
        /// </summary>
        private bool CheckWarningExceptions()
        {
            if (ExceptionList.Count == 0)
            {
                return true;
            }

            if (ExceptionList.All(e => e is WarningException))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lays out the panel and wires the change handlers. The machine-store checkbox starts
        /// checked and has no handler, so toggling it does not change the status text.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.provNameLabel = new System.Windows.Forms.Label();
            this.provNameTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.provTypeLabel = new System.Windows.Forms.Label();
            this.provTypeTextBox = new System.Windows.Forms.TextBox();
            this.containerNamelabel = new System.Windows.Forms.Label();
            this.containerNameTextBox = new System.Windows.Forms.TextBox();
            this.timeScaleComboBox = new System.Windows.Forms.ComboBox();
            this.warningPeriodLabel = new System.Windows.Forms.Label();
            this.warningPeriodTestBox = new System.Windows.Forms.TextBox();
            this.machineKeySetCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(17, 324);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(373, 319);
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
            // provNameLabel
            // 
            this.provNameLabel.AutoSize = true;
            this.provNameLabel.Location = new System.Drawing.Point(17, 152);
            this.provNameLabel.Name = "provNameLabel";
            this.provNameLabel.Size = new System.Drawing.Size(127, 13);
            this.provNameLabel.TabIndex = 10;
            this.provNameLabel.Text = "Имя криптопровайдера";
            // 
            // provNameTextBox
            // 
            this.provNameTextBox.Location = new System.Drawing.Point(178, 149);
            this.provNameTextBox.Name = "provNameTextBox";
            this.provNameTextBox.Size = new System.Drawing.Size(296, 20);
            this.provNameTextBox.TabIndex = 11;
            this.provNameTextBox.TextChanged += new System.EventHandler(this.EnrollIdTextBoxTextChanged);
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
            // provTypeLabel
            // 
            this.provTypeLabel.AutoSize = true;
            this.provTypeLabel.Location = new System.Drawing.Point(17, 178);
            this.provTypeLabel.Name = "provTypeLabel";
            this.provTypeLabel.Size = new System.Drawing.Size(124, 13);
            this.provTypeLabel.TabIndex = 14;
            this.provTypeLabel.Text = "Тип криптопровайдера";
            // 
            // provTypeTextBox
            // 
            this.provTypeTextBox.Location = new System.Drawing.Point(178, 175);
            this.provTypeTextBox.Name = "provTypeTextBox";
            this.provTypeTextBox.Size = new System.Drawing.Size(296, 20);
            this.provTypeTextBox.TabIndex = 15;
            this.provTypeTextBox.TextChanged += new System.EventHandler(this.ProvTypeTextBoxTextChanged);
            // 
            // containerNamelabel
            // 
            this.containerNamelabel.AutoSize = true;
            this.containerNamelabel.Location = new System.Drawing.Point(18, 204);
            this.containerNamelabel.Name = "containerNamelabel";
            this.containerNamelabel.Size = new System.Drawing.Size(154, 13);
            this.containerNamelabel.TabIndex = 16;
            this.containerNamelabel.Text = "Уникальное имя контейнера";
            // 
            // containerNameTextBox
            // 
            this.containerNameTextBox.Location = new System.Drawing.Point(178, 201);
            this.containerNameTextBox.Name = "containerNameTextBox";
            this.containerNameTextBox.Size = new System.Drawing.Size(296, 20);
            this.containerNameTextBox.TabIndex = 17;
            this.containerNameTextBox.TextChanged += new System.EventHandler(this.containerNameTextBox_TextChanged);
            // 
            // timeScaleComboBox
            // 
            this.timeScaleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.timeScaleComboBox.FormattingEnabled = true;
            this.timeScaleComboBox.Location = new System.Drawing.Point(99, 285);
            this.timeScaleComboBox.Name = "timeScaleComboBox";
            this.timeScaleComboBox.Size = new System.Drawing.Size(89, 21);
            this.timeScaleComboBox.TabIndex = 21;
            this.timeScaleComboBox.SelectedIndexChanged += new System.EventHandler(this.timeScaleComboBox_SelectedIndexChanged);
            // 
            // warningPeriodLabel
            // 
            this.warningPeriodLabel.AutoSize = true;
            this.warningPeriodLabel.Location = new System.Drawing.Point(17, 269);
            this.warningPeriodLabel.Name = "warningPeriodLabel";
            this.warningPeriodLabel.Size = new System.Drawing.Size(143, 13);
            this.warningPeriodLabel.TabIndex = 20;
            this.warningPeriodLabel.Text = "Сообщать об истечении за";
            // 
            // warningPeriodTestBox
            // 
            this.warningPeriodTestBox.Location = new System.Drawing.Point(18, 285);
            this.warningPeriodTestBox.Name = "warningPeriodTestBox";
            this.warningPeriodTestBox.Size = new System.Drawing.Size(75, 20);
            this.warningPeriodTestBox.TabIndex = 19;
            this.warningPeriodTestBox.TextChanged += new System.EventHandler(this.warningPeriodTestBox_TextChanged);
            // 
            // machineKeySetCheckBox
            // 
            this.machineKeySetCheckBox.AutoSize = true;
            this.machineKeySetCheckBox.Checked = true;
            this.machineKeySetCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.machineKeySetCheckBox.Location = new System.Drawing.Point(20, 238);
            this.machineKeySetCheckBox.Name = "machineKeySetCheckBox";
            this.machineKeySetCheckBox.Size = new System.Drawing.Size(212, 17);
            this.machineKeySetCheckBox.TabIndex = 22;
            this.machineKeySetCheckBox.Text = "Хранилище локального компьютера";
            this.machineKeySetCheckBox.UseVisualStyleBackColor = true;
            // 
            // SimpleCryptoContainerTest
            // 
            this.Controls.Add(this.machineKeySetCheckBox);
            this.Controls.Add(this.timeScaleComboBox);
            this.Controls.Add(this.warningPeriodLabel);
            this.Controls.Add(this.warningPeriodTestBox);
            this.Controls.Add(this.containerNameTextBox);
            this.Controls.Add(this.containerNamelabel);
            this.Controls.Add(this.provTypeTextBox);
            this.Controls.Add(this.provTypeLabel);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.provNameTextBox);
            this.Controls.Add(this.provNameLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "SimpleCryptoContainerTest";
            this.Size = new System.Drawing.Size(560, 345);
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        /// <summary>
        /// Saves nothing if the provider type or the period is invalid, because each failed check
        /// returns before LoadTestData.
        /// </summary>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            int intValue;
            // The provider type must be a positive int here, while the constructor reads it as a
            // uint.
            if (!int.TryParse(provTypeTextBox.Text, out intValue) || intValue <= 0)
            {
                MessageBox.Show(Resources.WrongProvType,
                    Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The cast throws if the scope node does not implement ITestNode.
            var testNode = (ITestNode)(ParentFormView.ScopeNode);

            TestConfiguration configuration = new TestConfiguration();
            configuration.TestName = testNode.GetName();
            configuration.TestType = GetConfigurationTypeName();
            configuration.TestParams.Add(ParamProvNameName, provNameTextBox.Text);
            configuration.TestParams.Add(ParamProvTypeName, provTypeTextBox.Text);
            configuration.TestParams.Add(ParamContainerName, containerNameTextBox.Text);
            // The flag is stored as the bool's string form, which TryGetBoolValueFromConfig reads
            // back.
            configuration.TestParams.Add(MachineKeySetParamStringName, machineKeySetCheckBox.Checked.ToString());

            int deltaValue;
            if (!int.TryParse(warningPeriodTestBox.Text, out deltaValue) || deltaValue > MaximumDeltaValue || deltaValue < 1)
            {
                MessageBox.Show(string.Format(Resources.WrongDeltaValue, MaximumDeltaValue),
                    Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // Stored as the text the user typed, which the constructor parses again.
            configuration.TestParams.Add(DeltaParamStringName, warningPeriodTestBox.Text);
            // Saved by name so that GetTypeByName can restore it. The drop-down list style with
            // Days preselected in LoadData means an item is selected here.
            configuration.TestParams.Add(ScaleParamStringName, timeScaleComboBox.SelectedItem.ToString());

            // The status is updated before the node reloads its test data.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            // Обновить данные тестирования.
            testNode.LoadTestData(configuration);
        }

        /// <summary>
        /// This handler and the ones below only mark the parameters as changed but not yet saved.
        /// </summary>
        private void EnrollIdTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void ProvTypeTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void containerNameTextBox_TextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void warningPeriodTestBox_TextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void timeScaleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }
    }
}
