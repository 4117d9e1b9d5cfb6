/*
 * Checks how full one drive is, and provides a Windows Forms editor for that check's settings. The
 * constructor that takes configuration reads the warning threshold and the drive name. Test then
 * compares the drive's used share with that threshold and either marks the result completed or
 * adds an exception to ExceptionList. The parameterless constructor builds the editor controls.
 * LoadData fills them from the parent node's stored test data, and the save button sends a new
 * TestConfiguration back to that node.
 */
using System;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Properties;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    /// <summary>
    /// Класс для проверки занимаемого файлами места на жестком диске.
    /// </summary>
    internal class UsedDiskSpaceTest : TestBase
    {
        private const string ParamPercentageName = "WarningPercentage";
        private TextBox persentageTextBox;
        private Label percentageLabel;
        private Button saveButton;
        private Label statusLabel;
        private Label testDescriptionLabel;
        private TextBox testDescriptionTextBox;
        private Label testTypeLabel;
        private TextBox decorationPersentageTextBox;
        private ComboBox diskNameComboBox;
        private Label diskNameLabel;
        private const string ParamDiskName = "disk";
        private readonly string diskName;

        private readonly string displayName = "Проверка используемого места на диске";
        /// <summary>
        /// The -1 default lasts only in the parameterless constructor, because the other
        /// constructor assigns this field through an out parameter.
        /// </summary>
        private readonly int warningPercentage = -1;
        private readonly string friendlyDescription = Resources.UsedDiskSpaceTestDescription;
        /// <summary>
        /// Конструктор.
        /// </summary>
        public UsedDiskSpaceTest(TestContainerConfiguration configSettings,
                TestConfiguration testConfiguration)
                : base(configSettings, testConfiguration)
        {
            // Both readonly fields are assigned here through out parameters; nothing else in the
            // class changes them.
            GetIntValueFromConfig(testConfiguration, ParamPercentageName, out warningPercentage);
            GetStringValueFromConfig(testConfiguration, ParamDiskName, out diskName);
        }

        /// <summary>
        /// Used for the editor: it builds the controls but reads no configuration, so diskName
        /// stays null in this instance.
        /// </summary>
        public UsedDiskSpaceTest()
        {
            InitializeComponent();
        }

        /// <inheritdoc />
        public override void Init()
        {
        }
        /// <inheritdoc />
        public override void Test()
        {
            try
            {
                var driveInfo = new System.IO.DriveInfo(diskName);
                // Used percentage is 100 × (1 − free / total). For example, 125 GB free of 500 GB
                // gives 75.0, which passes a threshold of 80. AvailableFreeSpace counts only space
                // available to the current user.
                double usedDiskPercentage = (1 - ((double)driveInfo.AvailableFreeSpace / (double)driveInfo.TotalSize)) * 100;
                // The comparison is strict, so usage exactly equal to the threshold passes.
                if (usedDiskPercentage > warningPercentage)
                {
                    // The message gets the drive name, the percentage with one decimal, and free
                    // space in MiB by integer division; for example, 1,610,612,736 bytes gives
                    // 1536.
                    this.ExceptionList.Add(new Exception(
                    string.Format(Resources.UsedDiscSpaceTestError, diskName, string.Format("{0:N1}", usedDiskPercentage), driveInfo.AvailableFreeSpace / (1024 * 1024))));
                    return;
                }
                // Completed is set only when no exception occurred and the threshold was not
                // exceeded.
                this.Result.Completed = true;
            }
            catch (Exception ex)
            {
                // Catches failures such as an invalid drive name or a drive that is not ready,
                // reporting them through the resource message instead of throwing.
                this.ExceptionList.Add(new Exception(
                    string.Format(Resources.TestUsedDiskSpaceTestLogError, ex.Message)));
            }
        }

        /// <inheritdoc />
        public override bool MinModeSupported()
        {
            return true;
        }

        /// <inheritdoc />
        public override void LoadData()
        {
            foreach (var drive in System.IO.DriveInfo.GetDrives())
            {
                diskNameComboBox.Items.Add(drive.Name);
            }

            // Selects the first listed drive as the default. This raises SelectedIndexChanged, so
            // the status briefly becomes Changed until it is overwritten below.
            diskNameComboBox.SelectedIndex = 0;
            testTypeLabel.Text = this.GetTestDisplayName();
            testDescriptionTextBox.Text = friendlyDescription;
            var testConfiguration = ((ITestNode)(this.ParentFormView.ScopeNode)).GetTestData();

            // An empty parameter set leaves the percentage blank and the first drive selected, and
            // marks the settings incomplete.
            if (testConfiguration.TestParams.Count == 0)
            {
                persentageTextBox.Text = "";
                this.statusLabel.Text = this.UpdateParamsStatus(ParamStateEnum.Incomplite);

                return;
            }

            if (TryGetIntValueFromConfig(testConfiguration, ParamPercentageName, out int value, 0))
            {
                persentageTextBox.Text = value.ToString();
            }

            // If the stored drive is not in the current drive list, the first drive stays selected
            // and the status is left as Changed, because the method returns before setting Loaded.
            if (TryGetStringValueFromConfig(testConfiguration, ParamDiskName, out string name, ""))
            {
                if (diskNameComboBox.Items.Contains(name))
                {
                    diskNameComboBox.SelectedItem = name;
                }
                else
                {
                    this.statusLabel.Text = this.UpdateParamsStatus(ParamStateEnum.Changed);

                    return;
                }
            }

            // Setting the percentage text raised TextChanged earlier, so Loaded has to be set last
            // to stay visible.
            this.statusLabel.Text = this.UpdateParamsStatus(ParamStateEnum.Loaded);
        }
        /// <inheritdoc />
        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.Dss | LicenceTestType.CaRa | LicenceTestType.CaCa | LicenceTestType.Tsp | LicenceTestType.Ocsp | LicenceTestType.Svs;
        }
        /// <inheritdoc />
        public override TestSetType GetTestSet()
        {
            return TestSetType.General;
        }

        /// <inheritdoc />
        public override string GetTestDisplayName()
        {
            return displayName;
        }

        #region Components Implementation

        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.percentageLabel = new System.Windows.Forms.Label();
            this.persentageTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.decorationPersentageTextBox = new System.Windows.Forms.TextBox();
            this.diskNameComboBox = new System.Windows.Forms.ComboBox();
            this.diskNameLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(417, 10);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(231, 200);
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
            // percentageLabel
            // 
            this.percentageLabel.AutoSize = true;
            this.percentageLabel.Location = new System.Drawing.Point(17, 177);
            this.percentageLabel.Name = "percentageLabel";
            this.percentageLabel.Size = new System.Drawing.Size(175, 13);
            this.percentageLabel.TabIndex = 10;
            this.percentageLabel.Text = "Предупреждать при превышении";
            // 
            // persentageTextBox
            // 
            this.persentageTextBox.Location = new System.Drawing.Point(205, 174);
            this.persentageTextBox.Name = "persentageTextBox";
            this.persentageTextBox.Size = new System.Drawing.Size(89, 20);
            this.persentageTextBox.TabIndex = 11;
            this.persentageTextBox.TextChanged += new System.EventHandler(this.EnrollIdTextBoxTextChanged);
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
            // decorationPersentageTextBox
            // 
            this.decorationPersentageTextBox.Enabled = false;
            this.decorationPersentageTextBox.Location = new System.Drawing.Point(291, 174);
            this.decorationPersentageTextBox.Name = "decorationPersentageTextBox";
            this.decorationPersentageTextBox.Size = new System.Drawing.Size(15, 20);
            this.decorationPersentageTextBox.TabIndex = 14;
            this.decorationPersentageTextBox.Text = "%";
            // 
            // diskNameComboBox
            // 
            this.diskNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.diskNameComboBox.FormattingEnabled = true;
            this.diskNameComboBox.Location = new System.Drawing.Point(205, 146);
            this.diskNameComboBox.Name = "diskNameComboBox";
            this.diskNameComboBox.Size = new System.Drawing.Size(101, 21);
            this.diskNameComboBox.TabIndex = 16;
            this.diskNameComboBox.SelectedIndexChanged += new System.EventHandler(this.DiskNameComboBoxSelectedIndexChanged);
            // 
            // diskNameLabel
            // 
            this.diskNameLabel.AutoSize = true;
            this.diskNameLabel.Location = new System.Drawing.Point(17, 149);
            this.diskNameLabel.Name = "diskNameLabel";
            this.diskNameLabel.Size = new System.Drawing.Size(62, 13);
            this.diskNameLabel.TabIndex = 17;
            this.diskNameLabel.Text = "Имя диска";
            // 
            // UsedDiskSpaceTest
            // 
            this.Controls.Add(this.diskNameLabel);
            this.Controls.Add(this.diskNameComboBox);
            this.Controls.Add(this.decorationPersentageTextBox);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.persentageTextBox);
            this.Controls.Add(this.percentageLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "UsedDiskSpaceTest";
            this.Size = new System.Drawing.Size(560, 320);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void SaveButtonClick(object sender, EventArgs e)
        {
            // Accepts only whole numbers from 1 to 100; inputs such as "0", "101" or "abc" show
            // the error and save nothing.
            if (!int.TryParse(persentageTextBox.Text, out int persentage) || persentage <= 0 || persentage > 100)
            {
                MessageBox.Show(
                    string.Format(Resources.WrongDeltaValue, 100),
                    Resources.ErrorMessageBoxTitle, 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
                return;
            }

            var iNode = (ITestNode)this.ParentFormView.ScopeNode;
            TestConfiguration testConfiguration = new TestConfiguration();
            testConfiguration.TestName = iNode.GetName();
            testConfiguration.TestType = this.GetConfigurationTypeName();
            // Stores the text exactly as entered, not the parsed number.
            testConfiguration.TestParams.Add(ParamPercentageName, persentageTextBox.Text);
            testConfiguration.TestParams.Add(ParamDiskName, diskNameComboBox.SelectedItem.ToString());
            
            // The status is set to Saved before the new configuration is passed to the node.
            this.statusLabel.Text = this.UpdateParamsStatus(ParamStateEnum.Saved);
            iNode.LoadTestData(testConfiguration);
        }

        private void EnrollIdTextBoxTextChanged(object sender, EventArgs e)
        {
            // Any edit of the percentage marks the settings as changed until they are saved or
            // reloaded.
            this.statusLabel.Text = this.UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void DiskNameComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the selected drive marks the settings as changed in the same way.
            this.statusLabel.Text = this.UpdateParamsStatus(ParamStateEnum.Changed);
        }


        #endregion
    }
}
