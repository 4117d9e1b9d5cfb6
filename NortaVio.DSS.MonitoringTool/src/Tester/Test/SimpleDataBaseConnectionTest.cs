/*
 * Checks that a SQL Server database named by a configured connection string can be opened, and
 * provides an MMC panel for editing that string. The parameterised constructor reads the string
 * under the ConnectionString key so that Test can use it. The parameterless constructor only
 * builds the controls that LoadData and the save handler use. As a result, each instance holds
 * either the stored string or the panel, never both. Saving packs the text box into a new
 * TestConfiguration and hands it to the scope node, and LoadData reads it back from that node.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using Microsoft.ManagementConsole;
using View = Microsoft.ManagementConsole.View;

namespace NortaVio.DSS.MonitoringTool.Tester.Test {
	/// <summary>
	///     тестирует возможность установления соединения с БД
	/// </summary>
	internal class SimpleDataBaseConnectionTest : TestBase {

		public SimpleDataBaseConnectionTest(
			TestContainerConfiguration configSettings,
			TestConfiguration testConfiguration)
			: base(configSettings, testConfiguration) {

			// The value lands in the readonly field that Test later uses; the panel constructor
			// never sets it, so it stays null there.
			GetStringValueFromConfig(testConfiguration, ParamStringName, out dataBaseConnectionString);
		}

		public SimpleDataBaseConnectionTest() {
			InitializeComponent();
		}

		public override LicenceTestType GetLicence() {
			return LicenceTestType.Dss | LicenceTestType.CaRa | LicenceTestType.CaCa | LicenceTestType.Tsp | LicenceTestType.Ocsp | LicenceTestType.Svs;
		}

		public override TestSetType GetTestSet() {
			return TestSetType.General;
		}

		public override bool MinModeSupported() {
			return true;
		}

		private void InitializeComponent() {
			this.statusLabel = new System.Windows.Forms.Label();
			this.saveButton = new System.Windows.Forms.Button();
			this.testTypeLabel = new System.Windows.Forms.Label();
			this.connetionStringLabel = new System.Windows.Forms.Label();
			this.connectionStringTextBox = new System.Windows.Forms.TextBox();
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
			this.saveButton.Location = new System.Drawing.Point(459, 201);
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
			// connetionStringLabel
			// 
			this.connetionStringLabel.AutoSize = true;
			this.connetionStringLabel.Location = new System.Drawing.Point(17, 152);
			this.connetionStringLabel.Name = "connetionStringLabel";
			this.connetionStringLabel.Size = new System.Drawing.Size(113, 13);
			this.connetionStringLabel.TabIndex = 10;
			this.connetionStringLabel.Text = "Строка подключения";
			// 
			// connectionStringTextBox
			// 
			this.connectionStringTextBox.Location = new System.Drawing.Point(152, 149);
			this.connectionStringTextBox.Multiline = true;
			this.connectionStringTextBox.Name = "connectionStringTextBox";
			this.connectionStringTextBox.Size = new System.Drawing.Size(382, 46);
			this.connectionStringTextBox.TabIndex = 11;
			this.connectionStringTextBox.TextChanged += new System.EventHandler(this.EnrollIdTextBoxTextChanged);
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
			// SimpleDataBaseConnectionTest
			// 
			this.Controls.Add(this.testDescriptionTextBox);
			this.Controls.Add(this.testDescriptionLabel);
			this.Controls.Add(this.connectionStringTextBox);
			this.Controls.Add(this.connetionStringLabel);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.testTypeLabel);
			this.Name = "SimpleDataBaseConnectionTest";
			this.Size = new System.Drawing.Size(560, 320);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void SaveButtonClick(object sender, EventArgs e) {
			// The panel must be hosted in an MMC View whose scope node implements ITestNode, or
			// these casts throw.
			ITestNode node = (ITestNode)((View)this.ParentFormView).ScopeNode;

			TestConfiguration configData = new TestConfiguration {
															   TestName = node.GetName(),
															   TestType = GetConfigurationTypeName(),
														   };

			// The whole text, including any line breaks from the multiline box, is stored as the
			// single ConnectionString parameter.
			configData.TestParams.Add(ParamStringName, connectionStringTextBox.Text);

			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);
			node.LoadTestData(configData);
		}

		private void EnrollIdTextBoxTextChanged(object sender, EventArgs e) {
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
		}

		public override string GetTestDisplayName() {
			return displayName;
		}

		public override void Init() { }

		public override void Test() {
			try {
				SqlConnection sqlConnection = new SqlConnection {ConnectionString = dataBaseConnectionString};
				using (sqlConnection) {
					sqlConnection.Open();
					// After Open returns, a Closed or Broken state still counts as a failure and
					// is reported with the connection string in the message.
					if ((sqlConnection.State == ConnectionState.Closed) || (sqlConnection.State == ConnectionState.Broken)) {
						throw new InvalidOperationException(string.Format(Resources.DataBaseConnectError, dataBaseConnectionString));
					}
					sqlConnection.Close();
					// Completed is set only when every step above succeeds; any exception is added
					// to ExceptionList instead.
					Result.Completed = true;
				}
			}
			catch (Exception ex) {
				this.ExceptionList.Add(ex);
			}
		}

		public override void LoadData() {
			testDescriptionTextBox.Text = friendlyDescription;
			TestConfiguration testData = ((ITestNode)((View)this.ParentFormView).ScopeNode).GetTestData();
			if (testData.TestParams.Count != 0) {
				// The out variable named displayName shadows the field and holds the stored
				// connection string, not the test's display name.
				if (TryGetStringValueFromConfig(testData, ParamStringName, out string displayName)) {
					connectionStringTextBox.Text = displayName;
				}
				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
			}
			else {
				connectionStringTextBox.Text = "";
				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
			}
			testTypeLabel.Text = GetTestDisplayName();
		}

		private System.Windows.Forms.TextBox connectionStringTextBox;
		private System.Windows.Forms.Label connetionStringLabel;
		private readonly string dataBaseConnectionString;

		private readonly string displayName = "Тест указанной базы данных";

		private readonly string friendlyDescription = Resources.SimpleDbConnectionTestDescription;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.Label testDescriptionLabel;
		private System.Windows.Forms.TextBox testDescriptionTextBox;
		private System.Windows.Forms.Label testTypeLabel;

		private const string ParamStringName = "ConnectionString";
	}
}
