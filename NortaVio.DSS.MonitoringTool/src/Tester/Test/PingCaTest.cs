/*
 * Checks that a certificate authority answers by running the PowerShell command Ping-CA and
 * grading its first output line as a pass, a pass with a warning, or a failure. The control also
 * serves as a Windows Forms editor for the test's one parameter, the authority name. Init must run
 * before Test, because it opens the runspace that every Test call reuses, and Dispose releases
 * that runspace. LoadData fills the editor from the scope node's test data, and the save button
 * writes a new configuration back to that node.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using Microsoft.ManagementConsole;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
	internal class PingCaTest : TestBase
	{
		private readonly string displayName = "Тестирование связи с Центром Сертификации УЦ"; //Test name for display
		private readonly string friendlyDescription = Resources.PingCaTestDescription; //Test description for display
		/// <summary>
		/// The same key is used to read and write the configuration and as the PowerShell parameter
		/// name for Ping-CA, so renaming it changes both.
		/// </summary>
		private const string ParamStringName = "AuthorityName"; //Configuration object parameter key name
		private readonly string authorityName; //Authority name to be tested from configuration

		//Check result strings indicating success and error conditions
		private readonly string expectedSuccessString = "доступен и готов к выпуску сертификатов.";
		/// <summary>
		/// Like the success string, these are matched with EndsWith against the first output line;
		/// an ending that matches none of the four fails the test.
		/// </summary>
		private readonly string expectedIssueWarningString = "успешно проверена, но центр сертификации не может выпускать сертификаты в настоящее время.";
		private readonly string expectedRevokeWarningString = "успешно проверена, но центр сертификации не может отзывать сертификаты в настоящее время.";
		private readonly string expectedCanOnlyRecokeString = "доступен и готов к отзыву сертификатов.";

		/// <summary>
		/// Set to an open runspace by Init and shared by every Test call until Dispose.
		/// </summary>
		private Runspace powershellRunspace = null;

		public PingCaTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration) : base(configSettings, testConfiguration)
		{
			//Load params from configuration
			GetStringValueFromConfig(testConfiguration, ParamStringName, out authorityName);
		}
		/// <inheritdoc />
		public PingCaTest() : base()
		{
			// Only the UI is built here, so authorityName stays null and Test would run Ping-CA
			// without the parameter.
			InitializeComponent();
		}

		/// <inheritdoc />
		public override void Init()
		{
			//create session 
			InitialSessionState iss = InitialSessionState.CreateDefault();

			//import RegService
			iss.ImportPSModule(new string[] { @"C:\Program Files\NortaVio\CC2\PowerShellModules\NortaVio.RegistrationService\NortaVio.RegistrationService.psd1" });

			//Create runspace
			powershellRunspace = RunspaceFactory.CreateRunspace(iss);
			// The runspace is opened once here so each Test reuses the imported module.
			powershellRunspace.Open();
		}

		/// <inheritdoc />
		public override void Test()
		{
			using (PowerShell powerShellInstance = PowerShell.Create())
			{
				//use prepared runspace
				powerShellInstance.Runspace = powershellRunspace;

				try
				{
					//execute command
					powerShellInstance.AddCommand("Ping-CA");
					// A null or empty name leaves the parameter off the command.
					if (!string.IsNullOrEmpty(authorityName))
					{
						powerShellInstance.AddParameter(ParamStringName, authorityName);
					}
					Collection<PSObject> psOutput = powerShellInstance.Invoke();

					//Inspect result
					if (psOutput.Count != 0)
					{
						// Only the first output object is inspected; any further output is
						// ignored.
						string res = psOutput[0].ToString();
						if (res.EndsWith(expectedSuccessString))
						{
							Result.Completed = true;
							return;
						}
						else if (res.EndsWith(expectedIssueWarningString)
							|| res.EndsWith(expectedRevokeWarningString)
							|| res.EndsWith(expectedCanOnlyRecokeString))
						{
							// The warning is recorded, but the run still counts as completed.
							ExceptionList.Add(new WarningException(res));
							Result.Completed = true;
							return;
						}
						else
						{
							// This throw and the one below are caught by the handler below, which
							// wraps the message in PingCaTestLogError, as it also does for
							// failures from Invoke.
							throw new Exception(res);
						}
					}

					else
					{
						throw new Exception(string.Format(Resources.UnexpectedReultErrror, "null"));
					}
				}
				catch (Exception e)
				{
					ExceptionList.Add(new Exception(string.Format(Resources.PingCaTestLogError, e.Message)));
					Result.Completed = false;
					return;
				}
			}
		}

		public override bool MinModeSupported()
		{
			return false;
		}

		/// <inheritdoc />
		public override void LoadData()
		{
			testDescriptionTextBox.Text = friendlyDescription;

			//get data from node for which the view was called
			TestConfiguration data = ((ITestNode)ParentFormView.ScopeNode).GetTestData();
			if (data.TestParams.Count != 0)
			{
				//load values to fields
				if (TryGetStringValueFromConfig(data, ParamStringName, out var authorityNameFromConf, "")) { authorityNameTextBox.Text = authorityNameFromConf; } //try get authority name param

				// Setting the text box above raises TextChanged, which marks the status as
				// Changed; this line runs afterwards, so the final status is Loaded.
				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
			}
			else
			{
				//load empty params
				authorityNameTextBox.Text = "";

				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
			}

			//Upadte other data
			testTypeLabel.Text = GetTestDisplayName();
		}

		/// <inheritdoc />
		public override LicenceTestType GetLicence()
		{
			return LicenceTestType.CaRa;
		}

		/// <inheritdoc />
		public override TestSetType GetTestSet()
		{
			return TestSetType.Default;
		}

		/// <inheritdoc />
		public override string GetTestDisplayName()
		{
			return displayName;
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			// The null-conditional call covers a control whose Init never ran.
			powershellRunspace?.Dispose();
			powershellRunspace = null;
			base.Dispose(disposing);
		}

		//Windows Forms Designer
		private Label statusLabel;
		private Button saveButton;
		private Label testTypeLabel;
		private Label authorityNameLabel;
		private TextBox authorityNameTextBox;
		private TextBox testDescriptionTextBox;
		private Label testDescriptionLabel;
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.statusLabel = new System.Windows.Forms.Label();
			this.saveButton = new System.Windows.Forms.Button();
			this.testTypeLabel = new System.Windows.Forms.Label();
			this.authorityNameLabel = new System.Windows.Forms.Label();
			this.authorityNameTextBox = new System.Windows.Forms.TextBox();
			this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
			this.testDescriptionLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.statusLabel.AutoSize = true;
			this.statusLabel.Location = new System.Drawing.Point(318, 10);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(40, 13);
			this.statusLabel.TabIndex = 9;
			this.statusLabel.Text = "статус";
			this.saveButton.Location = new System.Drawing.Point(283, 175);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(75, 23);
			this.saveButton.TabIndex = 8;
			this.saveButton.Text = "Сохранить";
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += new System.EventHandler(this.SaveButtonClick);
			this.testTypeLabel.AutoSize = true;
			this.testTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.testTypeLabel.Location = new System.Drawing.Point(17, 10);
			this.testTypeLabel.Name = "testTypeLabel";
			this.testTypeLabel.Size = new System.Drawing.Size(27, 13);
			this.testTypeLabel.TabIndex = 7;
			this.testTypeLabel.Text = "тип";
			this.authorityNameLabel.AutoSize = true;
			this.authorityNameLabel.Location = new System.Drawing.Point(17, 152);
			this.authorityNameLabel.Name = "authorityNameLabel";
			this.authorityNameLabel.Size = new System.Drawing.Size(47, 13);
			this.authorityNameLabel.TabIndex = 10;
			this.authorityNameLabel.Text = "Имя ЦС";
			this.authorityNameTextBox.Location = new System.Drawing.Point(94, 149);
			this.authorityNameTextBox.Name = "authorityNameTextBox";
			this.authorityNameTextBox.Size = new System.Drawing.Size(264, 20);
			this.authorityNameTextBox.TabIndex = 11;
			this.authorityNameTextBox.TextChanged += new System.EventHandler(this.AuthorityNameTextBoxTextChanged);
			this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.testDescriptionTextBox.Location = new System.Drawing.Point(152, 45);
			this.testDescriptionTextBox.Multiline = true;
			this.testDescriptionTextBox.Name = "testDescriptionTextBox";
			this.testDescriptionTextBox.ReadOnly = true;
			this.testDescriptionTextBox.Size = new System.Drawing.Size(382, 98);
			this.testDescriptionTextBox.TabIndex = 13;
			this.testDescriptionLabel.AutoSize = true;
			this.testDescriptionLabel.Location = new System.Drawing.Point(17, 42);
			this.testDescriptionLabel.Name = "testDescriptionLabel";
			this.testDescriptionLabel.Size = new System.Drawing.Size(57, 13);
			this.testDescriptionLabel.TabIndex = 12;
			this.testDescriptionLabel.Text = "Описание";
			this.Controls.Add(this.testDescriptionTextBox);
			this.Controls.Add(this.testDescriptionLabel);
			this.Controls.Add(this.authorityNameTextBox);
			this.Controls.Add(this.authorityNameLabel);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.testTypeLabel);
			this.Name = "PingCaTest";
			this.Size = new System.Drawing.Size(560, 320);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		//event handlers
		private void SaveButtonClick(object sender, EventArgs e)
		{
			ITestNode node = (ITestNode)this.ParentFormView.ScopeNode;

			// A fresh configuration is built on every save, so the stored parameters are replaced
			// by the authority name alone.
			TestConfiguration newData = new TestConfiguration
			{
				TestName = node.GetName(),
				TestType = GetConfigurationTypeName()
			};
			newData.TestParams.Add(ParamStringName, authorityNameTextBox.Text);
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

			node.LoadTestData(newData);
		}

		private void AuthorityNameTextBoxTextChanged(object sender, EventArgs e)
		{
			// Any edit, including one made by LoadData, marks the parameters as changed until they
			// are saved or reloaded.
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
		}
	}
}
