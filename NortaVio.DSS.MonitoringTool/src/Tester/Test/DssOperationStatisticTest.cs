/*
 * Checks recent failed operations in a SQL Server operations store, and also provides the WinForms
 * panel that edits this check's settings. The configuration constructor reads the connection
 * string, threshold, window and mode for Test. Test counts errored rows created within the window
 * and compares either that raw count or the errors' share of all rows against the threshold. The
 * parameterless constructor builds the controls: LoadData fills them from the scope node's stored
 * parameters, each edit marks the status as changed, and SaveButtonClick validates the fields
 * before handing a fresh TestConfiguration back to the scope node.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using Microsoft.ManagementConsole;
using View = Microsoft.ManagementConsole.View;
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    public class DssOperationStatisticTest : TestBase
    {
        private readonly string displayName = "Тест сбойных операций";
        private readonly string friendlyDescription = Resources.DssOperationStatisticTestSecription;

        private readonly string dataBaseConnectionString;
        private const string ParamStringName = "ConnectionString";

        /// <summary>
        /// Threshold in either unit: a percentage when usePercent is true, otherwise a maximum
        /// number of errored operations.
        /// </summary>
        private readonly int errorPercent;
        private readonly int windowMinutes;
        private readonly bool usePercent;
        private const string WindowParamStringName = "Window";
        private const string usePercentParamStringName = "UsePercent";
        private const string ErrorPercentParamStringName = "ErrorPercent";

        private TextBox connectionStringTextBox;
        private Label connetionStringLabel;
        private Button saveButton;
        private Label statusLabel;
        private Label testDescriptionLabel;
        private TextBox testDescriptionTextBox;
        private Label testTypeLabel;
        private Label errorAmountLabel;
        private Label label2;
        private TextBox errorPercentTxtBox;
        private TextBox windowTxtBox;
        private Label errorMeasureLabel;
        private Label label4;
        private CheckBox useAbsoluteErrors;

        /// <summary>
        /// Runtime constructor: fills only the settings fields and never calls InitializeComponent,
        /// so every control field stays null and LoadData cannot be used on such an instance.
        /// </summary>
        public DssOperationStatisticTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration) :
                base(configSettings, testConfiguration)
        {
            GetStringValueFromConfig(testConfiguration, ParamStringName, out dataBaseConnectionString);
            GetIntValueFromConfig(testConfiguration, ErrorPercentParamStringName, out errorPercent);
            GetIntValueFromConfig(testConfiguration, WindowParamStringName, out windowMinutes);
            GetBoolValueFromConfig(testConfiguration, usePercentParamStringName, out usePercent);
        }

        /// <summary>
        /// Editor constructor: builds the controls but reads no settings, so Test on this instance
        /// would run with an unset connection string.
        /// </summary>
        public DssOperationStatisticTest() : base()
        {
            InitializeComponent();
        }
        
        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.Dss;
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
        
        public override void Init()
        {
        }

        public override void Test()
        {
            try
            {
                using (var connection = new SqlConnection(dataBaseConnectionString))
                {
                    connection.Open();
                    var errorAmount = GetErrorOperationCount(connection);
                    // Absolute mode uses a strict comparison: with a threshold of 5, five errors
                    // pass and six fail.
                    if (!usePercent)
                    {
                        if (errorAmount > errorPercent)
                        {
                            ExceptionList.Add(new Exception(string.Format(Properties.Resources.ErrorOperationPercentTestFailed2, errorAmount, windowMinutes)));
                            return;
                        }
                    }
                    else
                    {
                        var totalAmount = GetTotalOperationCount(connection);

                        // With no operations in the window there is no share to compute, so the
                        // check passes rather than dividing by zero.
                        if (totalAmount == 0)
                        {
                            Result.Completed = true;
                            return;
                        }

                        // The float cast keeps the fraction: 3 errors out of 40 gives 7.5, which
                        // fails a threshold of 5 because percent mode fails at equality too. This
                        // local shadows the field, hence the explicit this. on the next line.
                        var errorPercent = (errorAmount / (float)totalAmount) * 100;
                        if (errorPercent >= this.errorPercent)
                        {
                            ExceptionList.Add(new Exception(string.Format(Properties.Resources.ErrorOperationPercentTestFailed,
                                $"{errorPercent:N1}", totalAmount, windowMinutes, errorAmount)));
                            return;
                        }
                    }
                    Result.Completed = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionList.Add(ex);
            }
        }

        private int GetTotalOperationCount(SqlConnection connection)
        {
            // CreatedAt is compared with Unix seconds, so a 60-minute window sends now minus 3600
            // seconds; the strict comparison leaves out rows created exactly at the cutoff.
            using (var command = new SqlCommand("SELECT COUNT(*) FROM [dbo].[Operations] WHERE CreatedAt > @time", connection))
            {
                command.Parameters.AddWithValue("@time", DateTimeOffset.UtcNow.AddMinutes(-1 * windowMinutes).ToUnixTimeSeconds());
                return (int)command.ExecuteScalar();
            }
        }

        private int GetErrorOperationCount(SqlConnection connection)
        {
            // Same window filter as the total count, narrowed to rows whose State is Error; each
            // query takes its own UtcNow reading.
            using (var command = new SqlCommand("SELECT COUNT(*) FROM [dbo].[Operations] WHERE CreatedAt > @time AND State = 'Error'", connection))
            {
                command.Parameters.AddWithValue("@time", DateTimeOffset.UtcNow.AddMinutes(-1 * windowMinutes).ToUnixTimeSeconds());
                return (int)command.ExecuteScalar();
            }
        }

        public override void LoadData()
        {
            testDescriptionTextBox.Text = friendlyDescription;

            // Parameters come from the scope node that hosts this view, not from the fields set by
            // the runtime constructor.
            TestConfiguration testData = ((ITestNode)((View)ParentFormView).ScopeNode).GetTestData();
            if (testData.TestParams.Count != 0)
            {
                string connectionString;
                if (TryGetStringValueFromConfig(testData, ParamStringName, out connectionString))
                {
                    connectionStringTextBox.Text = connectionString;
                }
                bool usePercent;
                // The checkbox means the opposite of the stored flag: checked shows absolute-count
                // mode, so UsePercent true leaves it unchecked.
                if (TryGetBoolValueFromConfig(testData, usePercentParamStringName, out usePercent))
                {
                    useAbsoluteErrors.Checked = !usePercent;
                }
                else
                {
                    useAbsoluteErrors.Checked = false;
                }
                SetErrorMeasure(usePercent);

                int errorPercent;
                if (TryGetIntValueFromConfig(testData, ErrorPercentParamStringName, out errorPercent))
                {
                    // Out-of-range stored thresholds are replaced with 5 using the same limits
                    // SaveButtonClick enforces: 1 to 100 in percent mode, zero or more in absolute
                    // mode.
                    if (usePercent)
                    {
                        if (errorPercent <= 0 || errorPercent > 100)
                        {
                            errorPercent = 5;
                        }
                    }
                    else
                    {
                        if (errorPercent < 0)
                        {
                            errorPercent = 5;
                        }
                    }

                    errorPercentTxtBox.Text = errorPercent.ToString();
                }
                else
                {
                    errorPercentTxtBox.Text = "5";
                }
                int window;
                if (TryGetIntValueFromConfig(testData, WindowParamStringName, out window))
                {
                    // A non-positive window would select no useful range, so it falls back to 60
                    // minutes, matching SaveButtonClick's rule.
                    if (window <= 0)
                    {
                        window = 60;
                    }
                    windowTxtBox.Text = window.ToString();
                }
                else
                {
                    windowTxtBox.Text = "60";
                }

                // Setting the text boxes above fires their TextChanged handlers, which mark the
                // status as changed; assigning the status last overwrites that.
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                connectionStringTextBox.Text = "";
                errorPercentTxtBox.Text = "5";
                windowTxtBox.Text = "60";
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }

        /// <summary>
        /// Creates and positions the controls and wires the text boxes, checkbox and save button to
        /// the handlers below, each of which updates the status label.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.connetionStringLabel = new System.Windows.Forms.Label();
            this.connectionStringTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.errorAmountLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.errorPercentTxtBox = new System.Windows.Forms.TextBox();
            this.windowTxtBox = new System.Windows.Forms.TextBox();
            this.errorMeasureLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.useAbsoluteErrors = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(251, 15);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(456, 266);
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
            this.testTypeLabel.Location = new System.Drawing.Point(14, 15);
            this.testTypeLabel.Name = "testTypeLabel";
            this.testTypeLabel.Size = new System.Drawing.Size(27, 13);
            this.testTypeLabel.TabIndex = 7;
            this.testTypeLabel.Text = "тип";
            // 
            // connetionStringLabel
            // 
            this.connetionStringLabel.AutoSize = true;
            this.connetionStringLabel.Location = new System.Drawing.Point(14, 230);
            this.connetionStringLabel.Name = "connetionStringLabel";
            this.connetionStringLabel.Size = new System.Drawing.Size(113, 13);
            this.connetionStringLabel.TabIndex = 10;
            this.connetionStringLabel.Text = "Строка подключения";
            // 
            // connectionStringTextBox
            // 
            this.connectionStringTextBox.Location = new System.Drawing.Point(149, 214);
            this.connectionStringTextBox.Multiline = true;
            this.connectionStringTextBox.Name = "connectionStringTextBox";
            this.connectionStringTextBox.Size = new System.Drawing.Size(382, 46);
            this.connectionStringTextBox.TabIndex = 11;
            this.connectionStringTextBox.TextChanged += new System.EventHandler(this.DbConnStringTextBoxTextChanged);
            // 
            // testDescriptionTextBox
            // 
            this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.testDescriptionTextBox.Location = new System.Drawing.Point(149, 47);
            this.testDescriptionTextBox.Multiline = true;
            this.testDescriptionTextBox.Name = "testDescriptionTextBox";
            this.testDescriptionTextBox.ReadOnly = true;
            this.testDescriptionTextBox.Size = new System.Drawing.Size(382, 98);
            this.testDescriptionTextBox.TabIndex = 13;
            // 
            // testDescriptionLabel
            // 
            this.testDescriptionLabel.AutoSize = true;
            this.testDescriptionLabel.Location = new System.Drawing.Point(14, 47);
            this.testDescriptionLabel.Name = "testDescriptionLabel";
            this.testDescriptionLabel.Size = new System.Drawing.Size(57, 13);
            this.testDescriptionLabel.TabIndex = 12;
            this.testDescriptionLabel.Text = "Описание";
            // 
            // errorAmountLabel
            // 
            this.errorAmountLabel.AutoSize = true;
            this.errorAmountLabel.Location = new System.Drawing.Point(14, 173);
            this.errorAmountLabel.Name = "label1";
            this.errorAmountLabel.Size = new System.Drawing.Size(91, 13);
            this.errorAmountLabel.TabIndex = 14;
            this.errorAmountLabel.Text = "Процент ошибок";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 143);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(33, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Окно";
            // 
            // errorPercentTxtBox
            // 
            this.errorPercentTxtBox.Location = new System.Drawing.Point(149, 165);
            this.errorPercentTxtBox.Name = "errorPercentTxtBox";
            this.errorPercentTxtBox.Size = new System.Drawing.Size(100, 20);
            this.errorPercentTxtBox.TabIndex = 16;
            this.errorPercentTxtBox.TextChanged += new System.EventHandler(this.ErrorPercentTextBoxTextChanged);
            // 
            // windowTxtBox
            // 
            this.windowTxtBox.Location = new System.Drawing.Point(149, 136);
            this.windowTxtBox.Name = "windowTxtBox";
            this.windowTxtBox.Size = new System.Drawing.Size(100, 20);
            this.windowTxtBox.TabIndex = 17;
            this.windowTxtBox.TextChanged += new System.EventHandler(this.WindowTextBoxTextChanged);
            // 
            // errorMeasureLabel
            // 
            this.errorMeasureLabel.AutoSize = true;
            this.errorMeasureLabel.Location = new System.Drawing.Point(256, 171);
            this.errorMeasureLabel.Name = "label3";
            this.errorMeasureLabel.Size = new System.Drawing.Size(15, 13);
            this.errorMeasureLabel.TabIndex = 18;
            this.errorMeasureLabel.Text = "%";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(256, 142);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(30, 13);
            this.label4.TabIndex = 19;
            this.label4.Text = "мин.";
            // 
            // useAbsoluteErrors
            // 
            this.useAbsoluteErrors.AutoSize = true;
            this.useAbsoluteErrors.Location = new System.Drawing.Point(149, 191);
            this.useAbsoluteErrors.Name = "useAbsoluteErrors";
            this.useAbsoluteErrors.Size = new System.Drawing.Size(265, 17);
            this.useAbsoluteErrors.TabIndex = 20;
            this.useAbsoluteErrors.Text = "Использовать асболютное количество ошибок";
            this.useAbsoluteErrors.UseVisualStyleBackColor = true;
            this.useAbsoluteErrors.CheckedChanged += new System.EventHandler(this.UseAbsoluteErrors_CheckedChanged);
            // 
            // DssOperationStatisticTest
            // 
            this.Controls.Add(this.useAbsoluteErrors);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.errorMeasureLabel);
            this.Controls.Add(this.windowTxtBox);
            this.Controls.Add(this.errorPercentTxtBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.errorAmountLabel);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.connectionStringTextBox);
            this.Controls.Add(this.connetionStringLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "DssOperationStatisticTest";
            this.Size = new System.Drawing.Size(560, 320);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Only the two definite states switch the unit labels; an indeterminate state leaves them
        /// alone, but the status still becomes changed.
        /// </summary>
        private void UseAbsoluteErrors_CheckedChanged(object sender, EventArgs e)
        {
            switch ((sender as CheckBox).CheckState)
            {
                case CheckState.Unchecked:
                    SetErrorMeasure(true);
                    break;
                case CheckState.Checked:
                    SetErrorMeasure(false);
                    break;
            }
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Switches the threshold caption between percent and count wording and shows the percent
        /// sign only in percent mode.
        /// </summary>
        private void SetErrorMeasure(bool usePercent)
        {
            if (usePercent)
            {
                errorAmountLabel.Text = "Процент ошибок";
                errorMeasureLabel.Text = "%";
            }
            else
            {
                errorAmountLabel.Text = "Кол-во ошибок";
                errorMeasureLabel.Text = "";
            }
        }

        private void SaveButtonClick(object sender, EventArgs e)
        {
            int intValue;
            // The threshold field is validated in the unit the checkbox selects: 150 is rejected
            // in percent mode but accepted as an error count.
            if (useAbsoluteErrors.CheckState == CheckState.Unchecked)
            {
                if (!int.TryParse(errorPercentTxtBox.Text, out intValue) || intValue <= 0 || intValue > 100)
                {
                    MessageBox.Show(Resources.WrongErrorPercent, Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                if (!int.TryParse(errorPercentTxtBox.Text, out intValue) || intValue < 0)
                {
                    MessageBox.Show(Resources.WrongErrorAmount, Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                    return;
                }
            }

            if (!int.TryParse(windowTxtBox.Text, out intValue) || intValue <= 0)
            {
                MessageBox.Show(Resources.WrongErrorWindow, Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (string.IsNullOrEmpty(connectionStringTextBox.Text))
            {
                MessageBox.Show(Resources.WrongOpStoreConnectionString, Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                return;
            }

            // A fresh configuration is built on each save, so the four parameter keys are added
            // once each and cannot collide.
            ITestNode scopeNode = (ITestNode)((View)ParentFormView).ScopeNode;
            TestConfiguration config = new TestConfiguration
            {
                TestName = scopeNode.GetName(),
                TestType = GetConfigurationTypeName()
            };
            // Values are stored as the raw text already validated above; the runtime constructor
            // parses them back into numbers and a flag.
            config.TestParams.Add(ParamStringName, connectionStringTextBox.Text);
            config.TestParams.Add(ErrorPercentParamStringName, errorPercentTxtBox.Text);
            config.TestParams.Add(WindowParamStringName, windowTxtBox.Text);
            // Stored as the text of the comparison, so an unchecked box saves the percent flag as
            // true.
            config.TestParams.Add(usePercentParamStringName, (useAbsoluteErrors.CheckState == CheckState.Unchecked).ToString());
            // The status is shown as saved before the configuration is passed to the scope node.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);
            scopeNode.LoadTestData(config);
        }

        private void DbConnStringTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void WindowTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void ErrorPercentTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }
    }
}
