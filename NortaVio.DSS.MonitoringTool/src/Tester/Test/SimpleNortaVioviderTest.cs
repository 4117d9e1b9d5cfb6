/*
 * Checks that a CryptoAPI provider, given by name and numeric type, can be opened and queried, and
 * provides an MMC panel for editing both values. The parameterised constructor reads ProvName and
 * ProvType from configuration and refuses a type that is not an unsigned number. Test then
 * acquires a verify-only context, reads the provider type property and releases the handle. The
 * parameterless constructor builds only the panel. Its save handler rejects non-positive types,
 * then stores both strings in a new TestConfiguration handed to the scope node.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using Microsoft.ManagementConsole;
using View = Microsoft.ManagementConsole.View;

namespace NortaVio.DSS.MonitoringTool.Tester.Test {
	/// <summary>
	///     Тестирует возможность использования криптопровайдера
	/// </summary>
	internal class SimpleNortaVioviderTest : TestBase {

		public SimpleNortaVioviderTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
			: base(configSettings, testConfiguration) {

			GetStringValueFromConfig(testConfiguration, ParamProvNameName, out provName);
			// A missing ProvType falls back to "", which fails uint.TryParse, so missing and
			// malformed values both end here; for example "24" parses to 24, while "-1" or "abc"
			// throw an ArgumentException naming the parameter.
			if (!TryGetStringValueFromConfig(testConfiguration, ParamProvTypeName, out string paramValue, "") || !uint.TryParse(paramValue, out provType)) {
				throw new ArgumentException(string.Format(Resources.CanNotReadParamError, ParamProvTypeName));
			}
		}

		public SimpleNortaVioviderTest() {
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
			this.provNameLabel = new System.Windows.Forms.Label();
			this.provNameTextBox = new System.Windows.Forms.TextBox();
			this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
			this.testDescriptionLabel = new System.Windows.Forms.Label();
			this.provTypeLabel = new System.Windows.Forms.Label();
			this.provTypeTextBox = new System.Windows.Forms.TextBox();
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
			this.saveButton.Location = new System.Drawing.Point(373, 207);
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
			this.provNameTextBox.Location = new System.Drawing.Point(152, 149);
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
			this.provTypeLabel.Location = new System.Drawing.Point(17, 184);
			this.provTypeLabel.Name = "provTypeLabel";
			this.provTypeLabel.Size = new System.Drawing.Size(124, 13);
			this.provTypeLabel.TabIndex = 14;
			this.provTypeLabel.Text = "Тип криптопровайдера";
			// 
			// provTypeTextBox
			// 
			this.provTypeTextBox.Location = new System.Drawing.Point(152, 181);
			this.provTypeTextBox.Name = "provTypeTextBox";
			this.provTypeTextBox.Size = new System.Drawing.Size(296, 20);
			this.provTypeTextBox.TabIndex = 15;
			this.provTypeTextBox.TextChanged += new System.EventHandler(this.ProvTypeTextBoxTextChanged);
			// 
			// SimpleNortaVioviderTest
			// 
			this.Controls.Add(this.provTypeTextBox);
			this.Controls.Add(this.provTypeLabel);
			this.Controls.Add(this.testDescriptionTextBox);
			this.Controls.Add(this.testDescriptionLabel);
			this.Controls.Add(this.provNameTextBox);
			this.Controls.Add(this.provNameLabel);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.testTypeLabel);
			this.Name = "SimpleNortaVioviderTest";
			this.Size = new System.Drawing.Size(560, 320);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void SaveButtonClick(object sender, EventArgs e) {
			// The panel check parses as int and requires a value above zero, so "0", "-5" or
			// non-numeric text show an error box and nothing is saved; the text itself, not the
			// parsed number, is what gets stored.
			if (!int.TryParse(provTypeTextBox.Text, out int provTypeValue) || provTypeValue <= 0) {
				MessageBox.Show(Resources.WrongProvType,
								Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			ITestNode node = (ITestNode)((View)this.ParentFormView).ScopeNode;

			TestConfiguration configData = new TestConfiguration {
															   TestName = node.GetName(),
															   TestType = GetConfigurationTypeName(),
														   };

			configData.TestParams.Add(ParamProvNameName, provNameTextBox.Text);
			configData.TestParams.Add(ParamProvTypeName, provTypeTextBox.Text);

			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);
			node.LoadTestData(configData);
		}

		private void EnrollIdTextBoxTextChanged(object sender, EventArgs e) {
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
		}

		private void ProvTypeTextBoxTextChanged(object sender, EventArgs e) {
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
		}

		public override string GetTestDisplayName() {
			return displayName;
		}

		public override void Init() { }

		public override void Test() {
			// The handle is created before the try so the finally block always has an object to
			// check, even when acquisition fails; a successful call replaces it through the out
			// parameter.
			SafeCryptProviderHandle cryptProviderHandle = new SafeCryptProviderHandle();
			try {
				// No container name is passed because a verify context works without one, and the
				// silent flag keeps the provider from showing any UI.
				if (!NativeMethods.CryptAcquireContext(out cryptProviderHandle, null, provName, provType,
													  CryptVerifyContextSilent)) {
					throw new CryptographicException(Marshal.GetLastWin32Error());
				}
				uint providerParams = 0;
				// Marshal.SizeOf of a uint is 4, telling the call that the buffer holds one 32-bit
				// value.
				uint pbDataLen = (uint)Marshal.SizeOf(providerParams);
				if (!NativeMethods.CryptGetProvParam(cryptProviderHandle, PpProvType, ref providerParams, ref pbDataLen, 0)) {
					throw new CryptographicException(Marshal.GetLastWin32Error());
				}
				// Success of both native calls is the pass condition; any failure carries the
				// Win32 error code inside a CryptographicException.
				Result.Completed = true;
			}
			catch (Exception ex) {
				// The caught exception is replaced by a new one whose message is built from its
				// Message, so its type and stack trace are not kept.
				this.ExceptionList.Add(new Exception(string.Format(Resources.TestSimpleNortavioviderLogError, ex.Message)));
			}
			finally {
				if (!cryptProviderHandle.IsInvalid)
					cryptProviderHandle.Close();
			}
		}

		public override void LoadData() {
			testDescriptionTextBox.Text = friendlyDescription;
			TestConfiguration testData = ((ITestNode)((View)this.ParentFormView).ScopeNode).GetTestData();
			if (testData.TestParams.Count != 0) {
				if (TryGetStringValueFromConfig(testData, ParamProvNameName, out string displayName)) {
					provNameTextBox.Text = displayName;
				}
				if (TryGetStringValueFromConfig(testData, ParamProvTypeName, out string providerType)) {
					provTypeTextBox.Text = providerType;
				}

				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
			}
			else {
				provNameTextBox.Text = "";
				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
			}
			testTypeLabel.Text = GetTestDisplayName();
		}

		private readonly string displayName = "Тест указанного криптопровайдера";

		private readonly string friendlyDescription = Resources.SimpleNortaVioviderAvailiabilityTestDescription;

		private readonly string provName;
		private System.Windows.Forms.Label provNameLabel;
		private System.Windows.Forms.TextBox provNameTextBox;
		private readonly uint provType;
		private System.Windows.Forms.Label provTypeLabel;
		private System.Windows.Forms.TextBox provTypeTextBox;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.Label testDescriptionLabel;
		private System.Windows.Forms.TextBox testDescriptionTextBox;
		private System.Windows.Forms.Label testTypeLabel;

		private const string ParamProvNameName = "ProvName";
		private const string ParamProvTypeName = "ProvType";

		// CRYPT_VERIFYCONTEXT | CRYPT_SILENT
		private const uint CryptVerifyContextSilent = 0xF0000040u;
		// PP_PROVTYPE
		private const uint PpProvType = 16u;
	}
}
