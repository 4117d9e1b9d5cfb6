/*
 * Checks that an OCSP responder and a TSP server report times that agree within a set tolerance,
 * and provides the settings form for that check. An instance built from a TestConfiguration reads
 * the parameters into readonly fields. Test then finds the certificate, gets an OCSP result
 * through OcspTest and a TSP result through TspTest, and compares their Time values. An instance
 * built without arguments is the form: LoadData fills it from the node's saved configuration, and
 * SaveButtonClick validates the input and hands a new TestConfiguration to the node.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Tester.Structs;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
	/// <summary>
	/// Тест синхронизации времени служб TSP и OCSP. 
	/// </summary>
	internal class TspOcspTimeTest: TestBase
	{
		#region Описание параметров теста
		
		/// <summary>
		/// Имя параметра теста - Имя хранилища.
		/// </summary>
		private const string StoreNameParamStringName = "storeName";
		
		/// <summary>
		/// Имя параметра теста - Расположение хранилища.
		/// </summary>
		private const string StoreLocationParamStringName = "storeLocation";
		
		/// <summary>
		/// Имя параметра теста - Отпечаток сертификата.
		/// </summary>
		private const string ParamThumbprintStringName = "Thumbprint";
		
		/// <summary>
		/// Имя параметра теста - адреса службы.
		/// </summary>
		private const string ParamOcspAddressStringName = "OcspAddress";
		
		/// <summary>
		/// Имя параметра теста - адреса службы.
		/// </summary>
		private const string ParamStringName = "TspAddress";
		
		/// <summary>
		/// Имя параметра теста - алгоритм хэширования.
		/// </summary>
		private const string ParamHashOidStringName = "HashOid";
		
		/// <summary>
		/// Имя параметра теста - допустимая точность.
		/// </summary>
		private const string ParamPersistanceStringName = "Persistance";

		/// <summary>
		/// Parameter name for the flag that is passed to both services' checks; it is saved as the
		/// text of a bool ("True" or "False").
		/// </summary>
		private const string ValidateServiceCertificateParamStringName = "ValidateResponseCertificate";

		/// <summary>
		/// Test inputs, filled only by the configuration constructor; in an instance made by the
		/// parameterless constructor they keep their default values.
		/// </summary>
		private readonly string ocspAddress;
		private readonly StoreLocation storeLocation;
		private readonly StoreName storeName;
		private readonly string thumbprint;
		private readonly string tspAddress;
		private readonly string hashOid;
		private readonly int persistance;
		private readonly bool validateCertificate;
		#endregion

		
		/// <summary>
		/// Заголовок для отображения в списке тестов
		/// </summary>
		private readonly string displayName = "Тест синхронизации времени служб TSP и OCSP";
		
		/// <summary>
		/// Описание теста.
		/// </summary>
		private readonly string friendlyDescription = NortaVio.DSS.MonitoringTool.Properties.Resources.TspOcspTimeTestDescription;
		
		/// <summary>
		/// Максимальное допустимое значение дельты времени между ответами служб.
		/// </summary>
		private const int maximumDeltaValue = 6000;


		/// <summary>
		/// Form controls, created only by InitializeComponent, so they are null in an instance made
		/// by the configuration constructor; LoadData and the event handlers need the form
		/// instance.
		/// </summary>
		private TextBox ocspAddressTextBox;
		private Button saveButton;
		private Label statusLabel;
		private ComboBox storeLocationComboBox;
		private Label storeLocationLabel;
		private ComboBox storeNameComboBox;
		private Label storeNameLabel;
		private TextBox testDescriptionTextBox;
		private Label testTypeLabel;
		private Label thumbprintlabel;
		private TextBox thumbprintTextBox;
		private Label tspAddressLabel;
		private Button selectCertButton;
		private GroupBox descriptionGroupBox;
		private ComboBox hashAlgComboBox;
		private Label hashAlgLabel;
		private TextBox tspAddressTextBox;
		private Label label1;
		private TextBox persistanceTextBox;
		private Label persistanceLabel;
		private TextBox time;
		private CheckBox validateCertificateCheckBox;

		/// <summary>
		/// Builds the instance that runs the test. The store name and store location must be names
		/// of the StoreName and StoreLocation members, because Enum.Parse throws on any other text.
		/// The hash OID, the tolerance and the validation flag fall back to "1.2.643.2.2.9", 1 and
		/// true when they are not in the configuration.
		/// </summary>
		public TspOcspTimeTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
			:base(configSettings, testConfiguration){
			GetStringValueFromConfig(testConfiguration, ParamOcspAddressStringName, out ocspAddress);
			GetStringValueFromConfig(testConfiguration, ParamThumbprintStringName, out thumbprint);
			string storeNameString;
			GetStringValueFromConfig(testConfiguration, StoreNameParamStringName, out storeNameString);
			storeName = (StoreName)Enum.Parse(typeof(StoreName), storeNameString);
			string storeLocationString;
			GetStringValueFromConfig(testConfiguration, StoreLocationParamStringName, out storeLocationString);
			storeLocation = (StoreLocation)Enum.Parse(typeof(StoreLocation), storeLocationString);
			GetStringValueFromConfig(testConfiguration, ParamStringName, out tspAddress);
			TryGetStringValueFromConfig(testConfiguration, ParamHashOidStringName, out hashOid, "1.2.643.2.2.9");
			TryGetIntValueFromConfig(testConfiguration, ParamPersistanceStringName, out persistance, 1);
			TryGetBoolValueFromConfig(testConfiguration, ValidateServiceCertificateParamStringName, out validateCertificate, true);
		}

		/// <inheritdoc />
		public TspOcspTimeTest()
		{
			// Only this constructor creates the controls, so only this instance can show the form
			// and run LoadData.
			InitializeComponent();
		}
		/// <inheritdoc />
		public override void Init()
		{
		}

		/// <inheritdoc />
		public override void Test(){
			try
			{
				// Disposing the store closes it once the certificate has been found and both
				// services have answered.
				using (var store = new X509Store(storeName, storeLocation))
				{
					store.Open(OpenFlags.ReadOnly);
					// Passing false for validOnly means the certificate is matched by thumbprint
					// alone, whether or not it is currently valid.
					var certs = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
					if (store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false).Count == 0)
					{
						throw new Exception(String.Format(NortaVio.DSS.MonitoringTool.Properties.Resources.CertificateMissingError, thumbprint, storeLocation, storeName));
					}
					// If several certificates share the thumbprint, only the first one is sent to
					// the OCSP check.
					X509Certificate2 cert = certs[0];
					// OCSP is queried before TSP, so when OCSP fails the TSP service is never
					// contacted.
					var ocspResult = GetOcspResult(cert);
				    if (ocspResult.ErrorCode != 0)
				    {
				        // The HTTP status is appended only when it differs from 200; with a 200
				        // response the error code alone explains the failure.
				        if (ocspResult.HttpStatus != 200)
				        {
				            throw new Exception(OcspTest.FormatOcspException(ocspResult.ErrorCode) + ": " +
				                                $"{ocspResult.HttpStatus}");
				        }
				        else
				        {
				            throw new Exception(OcspTest.FormatOcspException(ocspResult.ErrorCode));
				        }
				    }
					PkiTestsCheckResult tspResult = GetTspResult();
				    if (tspResult.ErrorCode != 0)
				    {
				        if (tspResult.HttpStatus != 200)
				        {
				            throw new Exception(TspTest.FormatTspException(tspResult.ErrorCode) + ": " +
				                                $"{tspResult.HttpStatus}");
				        }
				        else
				        {
				            throw new Exception(TspTest.FormatTspException(tspResult.ErrorCode));
				        }
				    }
					// The check passes when the absolute difference is at most the tolerance. For
					// example, OCSP Time 1000 and TSP Time 1007 give a difference of 7, which
					// fails with a tolerance of 5 and passes with a tolerance of 7.
					if (Math.Abs(ocspResult.Time - tspResult.Time) > persistance)
					{
						throw new Exception(string.Format(NortaVio.DSS.MonitoringTool.Properties.Resources.TspOcspTimeIsOutOfSync, persistance));
					}
					// Reached only if the certificate was found, neither service returned an error
					// code and the times agree.
					Result.Completed = true;
				}
			}
			catch (Exception ex)
			{
				// Every failure, whether a missing certificate, a service error, a time mismatch
				// or an exception from the store or the services, is wrapped in one message and
				// recorded. Nothing is rethrown, and Result.Completed is not set on this path.
				ExceptionList.Add(new Exception(string.Format(NortaVio.DSS.MonitoringTool.Properties.Resources.TspOcspTimeTestError, ex.Message)));
			}
		}
		/// <inheritdoc />
		public override Enums.LicenceTestType GetLicence()
		{
			// The test needs both licence flags, combined as a bitwise OR.
			return Enums.LicenceTestType.Tsp | Enums.LicenceTestType.Ocsp;
		}

		/// <inheritdoc />
		public override Enums.TestSetType GetTestSet()
		{
			return Enums.TestSetType.General;
		}

		/// <inheritdoc />
		public override string GetTestDisplayName()
		{
			return displayName;
		}

		/// <inheritdoc />
		public override bool MinModeSupported()
		{
			return true;
		}


		/// <summary>
		/// Fills the combo boxes first and then overwrites them from the node's saved parameters,
		/// if there are any.
		/// </summary>
		public override void LoadData()
		{
			testDescriptionTextBox.Text = friendlyDescription;
			storeLocationComboBox.Items.AddRange(Enum.GetNames(typeof(StoreLocation)));
			storeLocationComboBox.SelectedItem = StoreLocation.LocalMachine.ToString();
			storeNameComboBox.Items.AddRange(Enum.GetNames(typeof(StoreName)));
			storeNameComboBox.SelectedItem = StoreName.My.ToString();
			// The hash combo shows the display keys of TspTest.HashOids; the OID itself is looked
			// up again on save.
			hashAlgComboBox.Items.AddRange(TspTest.HashOids.Keys.ToArray());
			hashAlgComboBox.SelectedIndex = 0;
			TestConfiguration configurationData = ((ITestNode) ParentFormView.ScopeNode).GetTestData();
			// если есть данные из конфигурации, то показываем их, иначе - то, что было введено пользователем.
			if (configurationData.TestParams.Count != 0)
			{
				string hashOid;
				string ocspAddress;
				// Each value from the configuration is applied only when
				// TryGetStringValueFromConfig reports success, so a missing parameter leaves the
				// default chosen above.
				if(TryGetStringValueFromConfig(configurationData, ParamOcspAddressStringName, out ocspAddress, ""))
				{
					ocspAddressTextBox.Text = ocspAddress;
				}
				string storeNameStr;
				if (TryGetStringValueFromConfig(configurationData, StoreNameParamStringName, out storeNameStr, ""))
				{
					// Changing the store name or location fires a handler that empties the
					// thumbprint box. For that reason the thumbprint is loaded after both, and
					// moving it earlier would wipe it.
					storeNameComboBox.SelectedItem = storeNameStr;
					
				}
				string storeLocationStr;
				if (TryGetStringValueFromConfig(configurationData, StoreLocationParamStringName, out storeLocationStr, ""))
				{
					storeLocationComboBox.SelectedItem = storeLocationStr;
					
				}
				string thumbprint;
				if (TryGetStringValueFromConfig(configurationData, ParamThumbprintStringName, out thumbprint, ""))
				{
					thumbprintTextBox.Text = thumbprint;
					
				}
				string tspAddress;
				if (TryGetStringValueFromConfig(configurationData, ParamStringName, out tspAddress, ""))
				{
					tspAddressTextBox.Text = tspAddress;
				}
				if (TryGetStringValueFromConfig(configurationData, ParamHashOidStringName, out hashOid, ""))
				{
					// Reverse lookup from the saved OID to its display key. If no key maps to that
					// OID, FirstOrDefault gives null.
					hashAlgComboBox.SelectedItem =
						TspTest.HashOids.Keys.FirstOrDefault(k => TspTest.HashOids[k] == hashOid);
				}
				int persistance;
				if (TryGetIntValueFromConfig(configurationData, ParamPersistanceStringName, out persistance, 1))
				{
					persistanceTextBox.Text = persistance.ToString();
				}

				if (TryGetBoolValueFromConfig(configurationData, ValidateServiceCertificateParamStringName, out var val, false))
				{
					validateCertificateCheckBox.Checked = val;
				}
				else
				{
					// A missing flag shows as checked, which matches the default of true that the
					// configuration constructor uses.
					validateCertificateCheckBox.Checked = true;
				}
				statusLabel.Text = UpdateParamsStatus(Enums.ParamStateEnum.Loaded);
			}
			else
			{
				// Nothing has been saved yet, so the addresses are cleared and the status reports
				// the parameters as incomplete.
				ocspAddressTextBox.Text = "";
				tspAddressTextBox.Text = "";
				statusLabel.Text = UpdateParamsStatus(Enums.ParamStateEnum.Incomplite);
			}
			testTypeLabel.Text = GetTestDisplayName();
		}

		private PkiTestsCheckResult GetTspResult()
		{
			return TspTest.GetTspResult(tspAddress, hashOid, validateCertificate);
		}

		private PkiTestsCheckResult GetOcspResult(X509Certificate2 cert)
		{
			// Uses the same validation flag as the TSP check.
			return OcspTest.GetOcspResult(cert, ocspAddress, null, validateCertificate);
		}
		
		
		

		/// <summary>
		/// Метод инициализации элементов формы.
		/// В отдельном методе, т.к. конструктор теста вызывается только для фабрики, а сама форма создается динамически каждый раз,
		/// когда нажимают на тест.
		/// </summary>
		private void InitializeComponent()
		{
			statusLabel = new System.Windows.Forms.Label();
			saveButton = new System.Windows.Forms.Button();
			testTypeLabel = new System.Windows.Forms.Label();
			tspAddressLabel = new System.Windows.Forms.Label();
			ocspAddressTextBox = new System.Windows.Forms.TextBox();
			testDescriptionTextBox = new System.Windows.Forms.TextBox();
			thumbprintTextBox = new System.Windows.Forms.TextBox();
			thumbprintlabel = new System.Windows.Forms.Label();
			storeLocationComboBox = new System.Windows.Forms.ComboBox();
			storeNameComboBox = new System.Windows.Forms.ComboBox();
			storeLocationLabel = new System.Windows.Forms.Label();
			storeNameLabel = new System.Windows.Forms.Label();
			selectCertButton = new System.Windows.Forms.Button();
			descriptionGroupBox = new System.Windows.Forms.GroupBox();
			hashAlgComboBox = new System.Windows.Forms.ComboBox();
			hashAlgLabel = new System.Windows.Forms.Label();
			tspAddressTextBox = new System.Windows.Forms.TextBox();
			label1 = new System.Windows.Forms.Label();
			persistanceTextBox = new System.Windows.Forms.TextBox();
			persistanceLabel = new System.Windows.Forms.Label();
			time = new System.Windows.Forms.TextBox();
			validateCertificateCheckBox = new System.Windows.Forms.CheckBox();
			descriptionGroupBox.SuspendLayout();
			SuspendLayout();
			// 
			// statusLabel
			// 
			statusLabel.AutoSize = true;
			statusLabel.Location = new System.Drawing.Point(25, 444);
			statusLabel.Name = "statusLabel";
			statusLabel.Size = new System.Drawing.Size(40, 13);
			statusLabel.TabIndex = 9;
			statusLabel.Text = "статус";
			// 
			// saveButton
			// 
			saveButton.Location = new System.Drawing.Point(459, 439);
			saveButton.Name = "saveButton";
			saveButton.Size = new System.Drawing.Size(75, 23);
			saveButton.TabIndex = 8;
			saveButton.Text = "Сохранить";
			saveButton.UseVisualStyleBackColor = true;
			saveButton.Click += SaveButtonClick;
			// 
			// testTypeLabel
			// 
			testTypeLabel.AutoSize = true;
			testTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (204)));
			testTypeLabel.Location = new System.Drawing.Point(17, 10);
			testTypeLabel.Name = "testTypeLabel";
			testTypeLabel.Size = new System.Drawing.Size(27, 13);
			testTypeLabel.TabIndex = 7;
			testTypeLabel.Text = "тип";
			// 
			// tspAddressLabel
			// 
			tspAddressLabel.AutoSize = true;
			tspAddressLabel.Location = new System.Drawing.Point(25, 308);
			tspAddressLabel.Name = "tspAddressLabel";
			tspAddressLabel.Size = new System.Drawing.Size(112, 13);
			tspAddressLabel.TabIndex = 10;
			tspAddressLabel.Text = "Адрес OCSP службы";
			// 
			// ocspAddressTextBox
			// 
			ocspAddressTextBox.Location = new System.Drawing.Point(191, 305);
			ocspAddressTextBox.Name = "ocspAddressTextBox";
			ocspAddressTextBox.Size = new System.Drawing.Size(343, 20);
			ocspAddressTextBox.TabIndex = 11;
			ocspAddressTextBox.TextChanged += TspAddressTextBoxTextChanged;
			// 
			// testDescriptionTextBox
			// 
			testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			testDescriptionTextBox.Location = new System.Drawing.Point(8, 19);
			testDescriptionTextBox.Multiline = true;
			testDescriptionTextBox.Name = "testDescriptionTextBox";
			testDescriptionTextBox.ReadOnly = true;
			testDescriptionTextBox.Size = new System.Drawing.Size(500, 154);
			testDescriptionTextBox.TabIndex = 13;
			// 
			// thumbprintTextBox
			// 
			thumbprintTextBox.Location = new System.Drawing.Point(191, 279);
			thumbprintTextBox.Name = "thumbprintTextBox";
			thumbprintTextBox.ReadOnly = true;
			thumbprintTextBox.Size = new System.Drawing.Size(270, 20);
			thumbprintTextBox.TabIndex = 16;
			thumbprintTextBox.TextChanged += ThumbprintTextBoxTextChanged;
			// 
			// thumbprintlabel
			// 
			thumbprintlabel.AutoSize = true;
			thumbprintlabel.Location = new System.Drawing.Point(25, 282);
			thumbprintlabel.Name = "thumbprintlabel";
			thumbprintlabel.Size = new System.Drawing.Size(129, 13);
			thumbprintlabel.TabIndex = 15;
			thumbprintlabel.Text = "Отпечаток сертификата";
			// 
			// storeLocationComboBox
			// 
			storeLocationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			storeLocationComboBox.FormattingEnabled = true;
			storeLocationComboBox.Location = new System.Drawing.Point(191, 252);
			storeLocationComboBox.Name = "storeLocationComboBox";
			storeLocationComboBox.Size = new System.Drawing.Size(343, 21);
			storeLocationComboBox.TabIndex = 23;
			storeLocationComboBox.SelectedIndexChanged += StoreLocationComboBoxSelectedIndexChanged;
			// 
			// storeNameComboBox
			// 
			storeNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			storeNameComboBox.FormattingEnabled = true;
			storeNameComboBox.Location = new System.Drawing.Point(191, 227);
			storeNameComboBox.Name = "storeNameComboBox";
			storeNameComboBox.Size = new System.Drawing.Size(343, 21);
			storeNameComboBox.TabIndex = 22;
			storeNameComboBox.SelectedIndexChanged += StoreNameComboBoxSelectedIndexChanged;
			// 
			// storeLocationLabel
			// 
			storeLocationLabel.AutoSize = true;
			storeLocationLabel.Location = new System.Drawing.Point(25, 255);
			storeLocationLabel.Name = "storeLocationLabel";
			storeLocationLabel.Size = new System.Drawing.Size(143, 13);
			storeLocationLabel.TabIndex = 21;
			storeLocationLabel.Text = "Расположение Хранилища";
			// 
			// storeNameLabel
			// 
			storeNameLabel.AutoSize = true;
			storeNameLabel.Location = new System.Drawing.Point(25, 230);
			storeNameLabel.Name = "storeNameLabel";
			storeNameLabel.Size = new System.Drawing.Size(90, 13);
			storeNameLabel.TabIndex = 20;
			storeNameLabel.Text = "Имя Хранилища";
			// 
			// selectCertButton
			// 
			selectCertButton.Location = new System.Drawing.Point(467, 277);
			selectCertButton.Name = "selectCertButton";
			selectCertButton.Size = new System.Drawing.Size(67, 23);
			selectCertButton.TabIndex = 25;
			selectCertButton.Text = "Выбор...";
			selectCertButton.UseVisualStyleBackColor = true;
			selectCertButton.Click += SelectCertButtonClick;
			// 
			// descriptionGroupBox
			// 
			descriptionGroupBox.Controls.Add(testDescriptionTextBox);
			descriptionGroupBox.Location = new System.Drawing.Point(20, 42);
			descriptionGroupBox.Name = "descriptionGroupBox";
			descriptionGroupBox.Size = new System.Drawing.Size(514, 179);
			descriptionGroupBox.TabIndex = 26;
			descriptionGroupBox.TabStop = false;
			descriptionGroupBox.Text = "Описание";
			// 
			// hashAlgComboBox
			// 
			hashAlgComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			hashAlgComboBox.FormattingEnabled = true;
			hashAlgComboBox.Location = new System.Drawing.Point(191, 355);
			hashAlgComboBox.Name = "hashAlgComboBox";
			hashAlgComboBox.Size = new System.Drawing.Size(343, 21);
			hashAlgComboBox.TabIndex = 30;
			// 
			// hashAlgLabel
			// 
			hashAlgLabel.AutoSize = true;
			hashAlgLabel.Location = new System.Drawing.Point(24, 358);
			hashAlgLabel.Name = "hashAlgLabel";
			hashAlgLabel.Size = new System.Drawing.Size(126, 13);
			hashAlgLabel.TabIndex = 29;
			hashAlgLabel.Text = "Алгоритм хэширования";
			// 
			// tspAddressTextBox
			// 
			tspAddressTextBox.Location = new System.Drawing.Point(191, 329);
			tspAddressTextBox.Name = "tspAddressTextBox";
			tspAddressTextBox.Size = new System.Drawing.Size(343, 20);
			tspAddressTextBox.TabIndex = 28;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(24, 332);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(104, 13);
			label1.TabIndex = 27;
			label1.Text = "Адрес TSP службы";
			// 
			// persistanceTextBox
			// 
			persistanceTextBox.Location = new System.Drawing.Point(191, 382);
			persistanceTextBox.Name = "persistanceTextBox";
			persistanceTextBox.Size = new System.Drawing.Size(282, 20);
			persistanceTextBox.TabIndex = 31;
			// 
			// persistanceLabel
			// 
			persistanceLabel.AutoSize = true;
			persistanceLabel.Location = new System.Drawing.Point(25, 385);
			persistanceLabel.Name = "persistanceLabel";
			persistanceLabel.Size = new System.Drawing.Size(118, 13);
			persistanceLabel.TabIndex = 32;
			persistanceLabel.Text = "Допустимая точность";
			// 
			// time
			// 
			time.Enabled = false;
			time.Location = new System.Drawing.Point(473, 382);
			time.Name = "time";
			time.Size = new System.Drawing.Size(61, 20);
			time.TabIndex = 33;
			time.Text = "Секунд";
			// 
			// validateCertificateCheckBox
			// 
			validateCertificateCheckBox.AutoSize = true;
			validateCertificateCheckBox.Checked = true;
			validateCertificateCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			validateCertificateCheckBox.Location = new System.Drawing.Point(28, 408);
			validateCertificateCheckBox.Name = "validateCertificateCheckBox";
			validateCertificateCheckBox.Size = new System.Drawing.Size(186, 17);
			validateCertificateCheckBox.TabIndex = 34;
			validateCertificateCheckBox.Text = "Проверять сертификат службы";
			validateCertificateCheckBox.UseVisualStyleBackColor = true;
			// 
			// TspOcspTimeTest
			// 
			Controls.Add(validateCertificateCheckBox);
			Controls.Add(time);
			Controls.Add(persistanceLabel);
			Controls.Add(persistanceTextBox);
			Controls.Add(hashAlgComboBox);
			Controls.Add(hashAlgLabel);
			Controls.Add(tspAddressTextBox);
			Controls.Add(label1);
			Controls.Add(descriptionGroupBox);
			Controls.Add(selectCertButton);
			Controls.Add(storeLocationComboBox);
			Controls.Add(storeNameComboBox);
			Controls.Add(storeLocationLabel);
			Controls.Add(storeNameLabel);
			Controls.Add(thumbprintTextBox);
			Controls.Add(thumbprintlabel);
			Controls.Add(ocspAddressTextBox);
			Controls.Add(tspAddressLabel);
			Controls.Add(statusLabel);
			Controls.Add(saveButton);
			Controls.Add(testTypeLabel);
			Name = "TspOcspTimeTest";
			Size = new System.Drawing.Size(560, 478);
			descriptionGroupBox.ResumeLayout(false);
			descriptionGroupBox.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// сохраняет данные теста в конфигурации.
		/// </summary>
		private void SaveButtonClick(object sender, EventArgs e)
		{
			// The OCSP address is optional here: an empty box is saved as an empty string, and any
			// other text must be an absolute http or https URI.
			if(!string.IsNullOrEmpty(ocspAddressTextBox.Text))
			{
				Uri ocspAddress;
				if (!Uri.TryCreate(ocspAddressTextBox.Text, UriKind.Absolute, out ocspAddress) ||
				    (ocspAddress.Scheme != Uri.UriSchemeHttp && ocspAddress.Scheme != Uri.UriSchemeHttps))
				{
					MessageBox.Show(NortaVio.DSS.MonitoringTool.Properties.Resources.WrongServiceAddress,
						NortaVio.DSS.MonitoringTool.Properties.Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					return;
				}
			}
			Uri tspAddress;
			// The TSP address is always required and must be an absolute http or https URI.
			if (!Uri.TryCreate(tspAddressTextBox.Text, UriKind.Absolute, out tspAddress) ||
			    (tspAddress.Scheme != Uri.UriSchemeHttp && tspAddress.Scheme != Uri.UriSchemeHttps))
			{
				MessageBox.Show(NortaVio.DSS.MonitoringTool.Properties.Resources.WrongServiceAddress,
					NortaVio.DSS.MonitoringTool.Properties.Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				return;
			}
			if (String.IsNullOrEmpty(thumbprintTextBox.Text))
			{
				MessageBox.Show(NortaVio.DSS.MonitoringTool.Properties.Resources.ThumprintNotSetError, NortaVio.DSS.MonitoringTool.Properties.Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			int tempVal = 0;
			// The tolerance must be an integer from 1 to maximumDeltaValue. For example, "0" and
			// "6001" are rejected and "6000" is accepted.
			if(!Int32.TryParse(persistanceTextBox.Text, out tempVal) 
			   ||  tempVal > maximumDeltaValue || tempVal < 1 )
			{
				MessageBox.Show(string.Format(NortaVio.DSS.MonitoringTool.Properties.Resources.WrongDeltaValue, maximumDeltaValue), NortaVio.DSS.MonitoringTool.Properties.Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			var defaultNode = ((ITestNode) ParentFormView.ScopeNode);
			// A new configuration is built from scratch, so any parameter not added below is
			// missing from the saved data.
			TestConfiguration data = new TestConfiguration
			{
				TestName = defaultNode.GetName(),
				TestType = GetConfigurationTypeName()
			};

			data.TestParams.Add(ParamOcspAddressStringName, ocspAddressTextBox.Text.Trim());
			data.TestParams.Add(ParamThumbprintStringName, thumbprintTextBox.Text);
			data.TestParams.Add(StoreNameParamStringName, storeNameComboBox.SelectedItem.ToString());
			data.TestParams.Add(ParamStringName, tspAddressTextBox.Text.Trim());
			// The display key picked in the combo box is turned back into its OID, and the OID is
			// what gets stored.
			data.TestParams.Add(ParamHashOidStringName, TspTest.HashOids[hashAlgComboBox.SelectedItem.ToString()]);
			data.TestParams.Add(ParamPersistanceStringName, persistanceTextBox.Text);
			data.TestParams.Add(StoreLocationParamStringName, storeLocationComboBox.SelectedItem.ToString());
			data.TestParams.Add(ValidateServiceCertificateParamStringName, validateCertificateCheckBox.Checked.ToString());

			// The status is set to Saved before the data is handed to the node.
			statusLabel.Text = UpdateParamsStatus(Enums.ParamStateEnum.Saved);
			defaultNode.LoadTestData(data);
		}

		/// <summary>
		/// Изменен адрес сервиса.
		/// </summary>
		private void TspAddressTextBoxTextChanged(object sender, EventArgs e){
			statusLabel.Text = UpdateParamsStatus(Enums.ParamStateEnum.Changed);
		}

		private void ThumbprintTextBoxTextChanged(object sender, EventArgs e)
		{
			statusLabel.Text = UpdateParamsStatus(Enums.ParamStateEnum.Changed);
		}

		private void StoreNameComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// A thumbprint belongs to one particular store, so changing the store clears it, and a
			// certificate has to be picked again.
			thumbprintTextBox.Text = string.Empty;
			statusLabel.Text = UpdateParamsStatus(Enums.ParamStateEnum.Changed);
		}

		private void StoreLocationComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			thumbprintTextBox.Text = string.Empty;
			statusLabel.Text = UpdateParamsStatus(Enums.ParamStateEnum.Changed);
		}

		/// <summary>
		/// Выбор сертификата тестируемого сервера
		/// </summary>
		private void SelectCertButtonClick(object sender, EventArgs e)
		{
			// Reads the store that is currently selected in the form, not the one held in the
			// readonly fields.
			StoreName sn = (StoreName)Enum.Parse(typeof(StoreName), storeNameComboBox.SelectedItem.ToString());
			StoreLocation sl = (StoreLocation)Enum.Parse(typeof(StoreLocation), storeLocationComboBox.SelectedItem.ToString());
			try
			{
				using (var store = new X509Store(sn, sl))
				{
					// OpenExistingOnly makes a store that does not exist fail with a
					// CryptographicException instead of being created; the catch below shows an
					// error box for that case.
					store.Open(OpenFlags.OpenExistingOnly);

					// The dialog allows a single choice and is owned by this control's window. If
					// the user cancels, the returned collection is empty.
					X509Certificate2Collection certs = X509Certificate2UI.SelectFromCollection(store.Certificates, "Выбор сертификата", "",
						X509SelectionFlag.SingleSelection, Handle);
					if (certs.Count != 0)
					{
						// Setting the text fires ThumbprintTextBoxTextChanged, which marks the
						// parameters as changed.
						thumbprintTextBox.Text = certs[0].Thumbprint;
					}
				}
			}
			catch (CryptographicException)
			{
				MessageBox.Show(NortaVio.DSS.MonitoringTool.Properties.Resources.CanNotOpenCertificateStoreError,
					NortaVio.DSS.MonitoringTool.Properties.Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}
	}
}
