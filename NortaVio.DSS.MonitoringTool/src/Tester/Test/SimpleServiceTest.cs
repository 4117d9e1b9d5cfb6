/*
 * Checks that a Windows service with a configured name is in the Running state, and provides an
 * MMC panel for editing that name. The parameterised constructor reads the name under the
 * ServiceName key for Test. The parameterless constructor builds the panel, which saves the name
 * into a new TestConfiguration on the scope node and reloads it in LoadData.
 */
using System;
using System.ServiceProcess;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using Microsoft.ManagementConsole;
using View = Microsoft.ManagementConsole.View;

namespace NortaVio.DSS.MonitoringTool.Tester.Test {
	/// <summary>
	///     Тестирует состояние указанной службы
	/// </summary>
	internal class SimpleServiceTest : TestBase {

		public SimpleServiceTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
			: base(configSettings, testConfiguration) {

			// Only this constructor fills serviceName; an instance made for the panel leaves it
			// null.
			GetStringValueFromConfig(testConfiguration, ParamStringName, out serviceName);
		}

		public SimpleServiceTest() {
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
			this.serviceNameLabel = new System.Windows.Forms.Label();
			this.serviceNameTextBox = new System.Windows.Forms.TextBox();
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
			this.saveButton.Location = new System.Drawing.Point(459, 173);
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
			// serviceNameLabel
			// 
			this.serviceNameLabel.AutoSize = true;
			this.serviceNameLabel.Location = new System.Drawing.Point(17, 152);
			this.serviceNameLabel.Name = "serviceNameLabel";
			this.serviceNameLabel.Size = new System.Drawing.Size(71, 13);
			this.serviceNameLabel.TabIndex = 10;
			this.serviceNameLabel.Text = "Имя службы";
			// 
			// serviceNameTextBox
			// 
			this.serviceNameTextBox.Location = new System.Drawing.Point(152, 146);
			this.serviceNameTextBox.Multiline = true;
			this.serviceNameTextBox.Name = "serviceNameTextBox";
			this.serviceNameTextBox.Size = new System.Drawing.Size(382, 21);
			this.serviceNameTextBox.TabIndex = 11;
			this.serviceNameTextBox.TextChanged += new System.EventHandler(this.EnrollIdTextBoxTextChanged);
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
			// SimpleServiceTest
			// 
			this.Controls.Add(this.testDescriptionTextBox);
			this.Controls.Add(this.testDescriptionLabel);
			this.Controls.Add(this.serviceNameTextBox);
			this.Controls.Add(this.serviceNameLabel);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.testTypeLabel);
			this.Name = "SimpleServiceTest";
			this.Size = new System.Drawing.Size(560, 320);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void SaveButtonClick(object sender, EventArgs e) {
			ITestNode node = (ITestNode)((View)this.ParentFormView).ScopeNode;

			TestConfiguration configData = new TestConfiguration {
															   TestName = node.GetName(),
															   TestType = GetConfigurationTypeName(),
														   };

			configData.TestParams.Add(ParamStringName, serviceNameTextBox.Text);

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
				ServiceController controller;
				// Only constructor failures get the cannot-find-service message; errors from
				// reading Status below go straight to the outer catch.
				try {
					controller = new ServiceController(serviceName);
				}
				catch (Exception ex) {
					throw new Exception(string.Format(Resources.CanNotFindServiceError, serviceName), ex);
				}
				// Any state other than Running, such as Stopped or StartPending, fails the test,
				// and the message includes the actual status.
				if (controller.Status != ServiceControllerStatus.Running) {
					throw new Exception(string.Format(Resources.ServiceStateNotRunningError, serviceName, controller.Status));
				}

				Result.Completed = true;
			}
			catch (Exception ex) {
				// Every failure is wrapped once more with a message naming the service, so the
				// inner message survives as the InnerException.
				ExceptionList.Add(new Exception(string.Format(Resources.TestSimpleServiceError, serviceName), ex));
			}
		}

		public override void LoadData() {
			testDescriptionTextBox.Text = friendlyDescription;
			TestConfiguration testData = ((ITestNode)((View)this.ParentFormView).ScopeNode).GetTestData();
			if (testData.TestParams.Count != 0) {
				if (TryGetStringValueFromConfig(testData, ParamStringName, out string displayName)) {
					serviceNameTextBox.Text = displayName;
				}
				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
			}
			else {
				// With no stored parameters the box is cleared and the status text is taken from
				// ParamStateEnum.Incomplite.
				serviceNameTextBox.Text = "";
				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
			}
			testTypeLabel.Text = GetTestDisplayName();
		}

		private readonly string serviceName;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.Label serviceNameLabel;
		private System.Windows.Forms.TextBox serviceNameTextBox;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.Label testDescriptionLabel;
		private System.Windows.Forms.TextBox testDescriptionTextBox;
		private System.Windows.Forms.Label testTypeLabel;

		private readonly string displayName = "Тест указанной службы";

		private readonly string friendlyDescription = Resources.SimpleServiceTestDescription;

		private const string ParamStringName = "ServiceName";
	}
}
