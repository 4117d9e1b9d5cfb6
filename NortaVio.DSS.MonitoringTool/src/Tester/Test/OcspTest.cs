/*
 * Checks an OCSP service for one certificate, and also acts as the editor for that check's
 * settings. An instance built from a TestConfiguration reads the service address, the certificate
 * to check, an optional operator certificate and a flag for validating the service certificate
 * into readonly fields. Test then finds the certificates by thumbprint and passes their handles to
 * the native GetOcspResponse through GetOcspResult. A nonzero error code becomes a message from
 * FormatOcspException and lands in ExceptionList. An instance built with no arguments shows
 * controls: LoadData fills them from the scope node's data, and SaveButtonClick checks them and
 * writes a new TestConfiguration back to the node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using NortaVio.DSS.Common.Utils.Native;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Tester.Structs;
using Microsoft.ManagementConsole;
using View = Microsoft.ManagementConsole.View;
using NortaVio.DSS.MonitoringTool.Properties;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    /// <summary>
    /// Two constructors give two roles: the configuration constructor fills the readonly fields
    /// that Test uses, and the parameterless one builds the editing controls.
    /// </summary>
    internal class OcspTest : TestBase
    {
        #region Контролы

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
        private CheckBox validateCertificateCheckBox;

        private Button selectOperatorCertButton;
        private ComboBox operatorStoreLocationComboBox;
        private ComboBox operatorStoreNameComboBox;
        private Label label1;
        private Label operatorStoreLabel;
        private TextBox operatorThumbprintTextBox;
        private Label label3;
        private GroupBox operatorGroupBox;
        private GroupBox certificateGroupBox;
        private Button cleanOperatorCertButton;

        #endregion

        #region Константы

        /// <summary>
        /// Keys in TestParams, shared by the constructor, LoadData and SaveButtonClick, so a
        /// renamed key stops earlier saved settings from loading.
        /// </summary>
        private const string StoreNameParamStringName = "storeName";
        private const string StoreLocationParamStringName = "storeLocation";
        private const string ParamThumbprintStringName = "Thumbprint";
        private const string OperatorStoreNameParamStringName = "OperatorStoreName";
        private const string OperatorStoreLocationParamStringName = "OperatorStoreLocation";
        private const string OperatorThumbprintStringName = "OperatorThumbprint";

        private const string ParamOcspAddressStringName = "OcspAddress";
        private const string ValidateServiceCertificateParamStringName = "ValidateResponseCertificate";
        #endregion

        #region Поля

        private readonly string displayName = "Тест OCSP-службы";
        private readonly string friendlyDescription = Resources.OcspAvailiabilityTestDescription;

        /// <summary>
        /// The fields below are set only by the configuration constructor, so a UI instance keeps
        /// their default values.
        /// </summary>
        private readonly string ocspAddress;
        private readonly StoreLocation storeLocation;

        private readonly StoreName storeName;
        private readonly string thumbprint;

        private readonly StoreLocation operatorStoreLocation;
        private readonly StoreName operatorStoreName;
        private readonly string operatorThumbprint;

        private readonly bool validateCertificate;

        #endregion

        #region DLL

        /// <summary>
        /// The native call writes its result into the buffer at result, which must be at least the
        /// size of PkiTestsCheckResult. pAuthContext gets the operator certificate handle or
        /// IntPtr.Zero, and address may be null when no address is configured.
        /// </summary>
        [DllImport("OcspWrapper.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetOcspResponse(
            IntPtr pContext,
            [MarshalAs(UnmanagedType.LPWStr)] string address,
            [MarshalAs(UnmanagedType.Bool)] bool verifyOCSPcert,
            IntPtr pAuthContext,
            IntPtr result
        );

        #endregion

        #region Конструктор

        public OcspTest(TestContainerConfiguration configSettings, 
            TestConfiguration testConfiguration) : base(configSettings, testConfiguration)
        {
            // The address and thumbprint are read with the non-Try helper, unlike the optional
            // operator settings below.
            GetStringValueFromConfig(testConfiguration, ParamOcspAddressStringName, out ocspAddress);
            GetStringValueFromConfig(testConfiguration, ParamThumbprintStringName, out thumbprint);

            string store;
            GetStringValueFromConfig(testConfiguration, StoreNameParamStringName, out store);
            // Enum.Parse throws on a name that is not a StoreName member, so a bad stored value
            // fails construction rather than Test.
            storeName = (StoreName)Enum.Parse(typeof(StoreName), store);

            string location;
            GetStringValueFromConfig(testConfiguration, StoreLocationParamStringName, out location);
            storeLocation = (StoreLocation)Enum.Parse(typeof(StoreLocation), location);

            TryGetBoolValueFromConfig(testConfiguration, ValidateServiceCertificateParamStringName,
                                      out validateCertificate, true);

            // The operator certificate is optional, so a missing key gives null rather than an
            // error.
            TryGetStringValueFromConfig(testConfiguration, OperatorThumbprintStringName, out operatorThumbprint,
                                        null);
            // An empty string is turned into null so that later code has a single value meaning
            // "no operator certificate".
            if (string.IsNullOrEmpty(operatorThumbprint))
            {
                operatorThumbprint = null; // Требуется для запросного метода
            }

            string operatorStore;
            // When the operator store keys are missing, operatorStoreName and
            // operatorStoreLocation keep their enum default values; they are read only when
            // operatorThumbprint is set.
            if (TryGetStringValueFromConfig(testConfiguration, OperatorStoreNameParamStringName, out operatorStore, ""))
            {
                operatorStoreName = (StoreName) Enum.Parse(typeof(StoreName), operatorStore);
            }

            string operatorLocation;
            if (TryGetStringValueFromConfig(testConfiguration, OperatorStoreLocationParamStringName, out operatorLocation, ""))
            {
                operatorStoreLocation = (StoreLocation) Enum.Parse(typeof(StoreLocation), operatorLocation);
            }
        }

        #endregion

        #region Код контрола

        /// <summary>
        /// The configuration constructor never calls InitializeComponent, so only instances built
        /// here have controls and can run LoadData or the event handlers.
        /// </summary>
        public OcspTest()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.tspAddressLabel = new System.Windows.Forms.Label();
            this.ocspAddressTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.thumbprintTextBox = new System.Windows.Forms.TextBox();
            this.thumbprintlabel = new System.Windows.Forms.Label();
            this.storeLocationComboBox = new System.Windows.Forms.ComboBox();
            this.storeNameComboBox = new System.Windows.Forms.ComboBox();
            this.storeLocationLabel = new System.Windows.Forms.Label();
            this.storeNameLabel = new System.Windows.Forms.Label();
            this.selectCertButton = new System.Windows.Forms.Button();
            this.descriptionGroupBox = new System.Windows.Forms.GroupBox();
            this.validateCertificateCheckBox = new System.Windows.Forms.CheckBox();
            this.selectOperatorCertButton = new System.Windows.Forms.Button();
            this.operatorStoreLocationComboBox = new System.Windows.Forms.ComboBox();
            this.operatorStoreNameComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.operatorStoreLabel = new System.Windows.Forms.Label();
            this.operatorThumbprintTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.operatorGroupBox = new System.Windows.Forms.GroupBox();
            this.cleanOperatorCertButton = new System.Windows.Forms.Button();
            this.certificateGroupBox = new System.Windows.Forms.GroupBox();
            this.descriptionGroupBox.SuspendLayout();
            this.operatorGroupBox.SuspendLayout();
            this.certificateGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(24, 506);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(459, 506);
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
            // tspAddressLabel
            // 
            this.tspAddressLabel.AutoSize = true;
            this.tspAddressLabel.Location = new System.Drawing.Point(25, 211);
            this.tspAddressLabel.Name = "tspAddressLabel";
            this.tspAddressLabel.Size = new System.Drawing.Size(112, 13);
            this.tspAddressLabel.TabIndex = 10;
            this.tspAddressLabel.Text = "Адрес OCSP службы";
            // 
            // ocspAddressTextBox
            // 
            this.ocspAddressTextBox.Location = new System.Drawing.Point(191, 208);
            this.ocspAddressTextBox.Name = "ocspAddressTextBox";
            this.ocspAddressTextBox.Size = new System.Drawing.Size(343, 20);
            this.ocspAddressTextBox.TabIndex = 11;
            this.ocspAddressTextBox.TextChanged += new System.EventHandler(this.TspAddressTextBoxTextChanged);
            // 
            // testDescriptionTextBox
            // 
            this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.testDescriptionTextBox.Location = new System.Drawing.Point(8, 19);
            this.testDescriptionTextBox.Multiline = true;
            this.testDescriptionTextBox.Name = "testDescriptionTextBox";
            this.testDescriptionTextBox.ReadOnly = true;
            this.testDescriptionTextBox.Size = new System.Drawing.Size(500, 135);
            this.testDescriptionTextBox.TabIndex = 13;
            // 
            // thumbprintTextBox
            // 
            this.thumbprintTextBox.Location = new System.Drawing.Point(172, 65);
            this.thumbprintTextBox.Name = "thumbprintTextBox";
            this.thumbprintTextBox.ReadOnly = true;
            this.thumbprintTextBox.Size = new System.Drawing.Size(259, 20);
            this.thumbprintTextBox.TabIndex = 16;
            this.thumbprintTextBox.TextChanged += new System.EventHandler(this.ThumbprintTextBoxTextChanged);
            // 
            // thumbprintlabel
            // 
            this.thumbprintlabel.AutoSize = true;
            this.thumbprintlabel.Location = new System.Drawing.Point(5, 68);
            this.thumbprintlabel.Name = "thumbprintlabel";
            this.thumbprintlabel.Size = new System.Drawing.Size(129, 13);
            this.thumbprintlabel.TabIndex = 15;
            this.thumbprintlabel.Text = "Отпечаток сертификата";
            // 
            // storeLocationComboBox
            // 
            this.storeLocationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.storeLocationComboBox.FormattingEnabled = true;
            this.storeLocationComboBox.Location = new System.Drawing.Point(172, 38);
            this.storeLocationComboBox.Name = "storeLocationComboBox";
            this.storeLocationComboBox.Size = new System.Drawing.Size(328, 21);
            this.storeLocationComboBox.TabIndex = 23;
            this.storeLocationComboBox.SelectedIndexChanged += new System.EventHandler(this.StoreLocationComboBoxSelectedIndexChanged);
            // 
            // storeNameComboBox
            // 
            this.storeNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.storeNameComboBox.FormattingEnabled = true;
            this.storeNameComboBox.Location = new System.Drawing.Point(172, 13);
            this.storeNameComboBox.Name = "storeNameComboBox";
            this.storeNameComboBox.Size = new System.Drawing.Size(328, 21);
            this.storeNameComboBox.TabIndex = 22;
            this.storeNameComboBox.SelectedIndexChanged += new System.EventHandler(this.StoreNameComboBoxSelectedIndexChanged);
            // 
            // storeLocationLabel
            // 
            this.storeLocationLabel.AutoSize = true;
            this.storeLocationLabel.Location = new System.Drawing.Point(6, 41);
            this.storeLocationLabel.Name = "storeLocationLabel";
            this.storeLocationLabel.Size = new System.Drawing.Size(143, 13);
            this.storeLocationLabel.TabIndex = 21;
            this.storeLocationLabel.Text = "Расположение Хранилища";
            // 
            // storeNameLabel
            // 
            this.storeNameLabel.AutoSize = true;
            this.storeNameLabel.Location = new System.Drawing.Point(6, 16);
            this.storeNameLabel.Name = "storeNameLabel";
            this.storeNameLabel.Size = new System.Drawing.Size(90, 13);
            this.storeNameLabel.TabIndex = 20;
            this.storeNameLabel.Text = "Имя Хранилища";
            // 
            // selectCertButton
            // 
            this.selectCertButton.Location = new System.Drawing.Point(437, 63);
            this.selectCertButton.Name = "selectCertButton";
            this.selectCertButton.Size = new System.Drawing.Size(63, 23);
            this.selectCertButton.TabIndex = 25;
            this.selectCertButton.Text = "Выбор...";
            this.selectCertButton.UseVisualStyleBackColor = true;
            this.selectCertButton.Click += new System.EventHandler(this.SelectCertButtonClick);
            // 
            // descriptionGroupBox
            // 
            this.descriptionGroupBox.Controls.Add(this.testDescriptionTextBox);
            this.descriptionGroupBox.Location = new System.Drawing.Point(20, 42);
            this.descriptionGroupBox.Name = "descriptionGroupBox";
            this.descriptionGroupBox.Size = new System.Drawing.Size(514, 160);
            this.descriptionGroupBox.TabIndex = 26;
            this.descriptionGroupBox.TabStop = false;
            this.descriptionGroupBox.Text = "Описание";
            // 
            // validateCertificateCheckBox
            // 
            this.validateCertificateCheckBox.AutoSize = true;
            this.validateCertificateCheckBox.Checked = true;
            this.validateCertificateCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.validateCertificateCheckBox.Location = new System.Drawing.Point(27, 234);
            this.validateCertificateCheckBox.Name = "validateCertificateCheckBox";
            this.validateCertificateCheckBox.Size = new System.Drawing.Size(186, 17);
            this.validateCertificateCheckBox.TabIndex = 28;
            this.validateCertificateCheckBox.Text = "Проверять сертификат службы";
            this.validateCertificateCheckBox.UseVisualStyleBackColor = true;
            // 
            // selectOperatorCertButton
            // 
            this.selectOperatorCertButton.Location = new System.Drawing.Point(437, 71);
            this.selectOperatorCertButton.Name = "selectOperatorCertButton";
            this.selectOperatorCertButton.Size = new System.Drawing.Size(63, 23);
            this.selectOperatorCertButton.TabIndex = 35;
            this.selectOperatorCertButton.Text = "Выбор...";
            this.selectOperatorCertButton.UseVisualStyleBackColor = true;
            this.selectOperatorCertButton.Click += new System.EventHandler(this.selectCertButtonClick);
            // 
            // operatorStoreLocationComboBox
            // 
            this.operatorStoreLocationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.operatorStoreLocationComboBox.FormattingEnabled = true;
            this.operatorStoreLocationComboBox.Location = new System.Drawing.Point(177, 44);
            this.operatorStoreLocationComboBox.Name = "operatorStoreLocationComboBox";
            this.operatorStoreLocationComboBox.Size = new System.Drawing.Size(323, 21);
            this.operatorStoreLocationComboBox.TabIndex = 34;
            this.operatorStoreLocationComboBox.SelectedIndexChanged += new System.EventHandler(this.operatorStoreLocationComboBoxSelectedIndexChanged);
            // 
            // operatorStoreNameComboBox
            // 
            this.operatorStoreNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.operatorStoreNameComboBox.FormattingEnabled = true;
            this.operatorStoreNameComboBox.Location = new System.Drawing.Point(177, 19);
            this.operatorStoreNameComboBox.Name = "operatorStoreNameComboBox";
            this.operatorStoreNameComboBox.Size = new System.Drawing.Size(323, 21);
            this.operatorStoreNameComboBox.TabIndex = 33;
            this.operatorStoreNameComboBox.SelectedIndexChanged += new System.EventHandler(this.operatorStoreNameComboBoxSelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(143, 13);
            this.label1.TabIndex = 32;
            this.label1.Text = "Расположение Хранилища";
            // 
            // operatorStoreLabel
            // 
            this.operatorStoreLabel.AutoSize = true;
            this.operatorStoreLabel.Location = new System.Drawing.Point(11, 22);
            this.operatorStoreLabel.Name = "operatorStoreLabel";
            this.operatorStoreLabel.Size = new System.Drawing.Size(90, 13);
            this.operatorStoreLabel.TabIndex = 31;
            this.operatorStoreLabel.Text = "Имя Хранилища";
            // 
            // operatorThumbprintTextBox
            // 
            this.operatorThumbprintTextBox.Location = new System.Drawing.Point(177, 71);
            this.operatorThumbprintTextBox.Name = "operatorThumbprintTextBox";
            this.operatorThumbprintTextBox.ReadOnly = true;
            this.operatorThumbprintTextBox.Size = new System.Drawing.Size(254, 20);
            this.operatorThumbprintTextBox.TabIndex = 30;
            this.operatorThumbprintTextBox.TextChanged += new System.EventHandler(this.operatorThumbprintTextBoxTextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(129, 13);
            this.label3.TabIndex = 29;
            this.label3.Text = "Отпечаток сертификата";
            // 
            // operatorGroupBox
            // 
            this.operatorGroupBox.Controls.Add(this.cleanOperatorCertButton);
            this.operatorGroupBox.Controls.Add(this.operatorStoreNameComboBox);
            this.operatorGroupBox.Controls.Add(this.selectOperatorCertButton);
            this.operatorGroupBox.Controls.Add(this.label3);
            this.operatorGroupBox.Controls.Add(this.operatorStoreLocationComboBox);
            this.operatorGroupBox.Controls.Add(this.operatorThumbprintTextBox);
            this.operatorGroupBox.Controls.Add(this.operatorStoreLabel);
            this.operatorGroupBox.Controls.Add(this.label1);
            this.operatorGroupBox.Location = new System.Drawing.Point(28, 363);
            this.operatorGroupBox.Name = "operatorGroupBox";
            this.operatorGroupBox.Size = new System.Drawing.Size(506, 129);
            this.operatorGroupBox.TabIndex = 36;
            this.operatorGroupBox.TabStop = false;
            this.operatorGroupBox.Text = "Сертификат оператора (опционально)";
            // 
            // cleanOperatorCertButton
            // 
            this.cleanOperatorCertButton.Location = new System.Drawing.Point(437, 100);
            this.cleanOperatorCertButton.Name = "cleanOperatorCertButton";
            this.cleanOperatorCertButton.Size = new System.Drawing.Size(63, 23);
            this.cleanOperatorCertButton.TabIndex = 36;
            this.cleanOperatorCertButton.Text = "Очистить";
            this.cleanOperatorCertButton.UseVisualStyleBackColor = true;
            this.cleanOperatorCertButton.Click += new System.EventHandler(this.cleanOperatorCertButton_Click);
            // 
            // certificateGroupBox
            // 
            this.certificateGroupBox.Controls.Add(this.storeNameLabel);
            this.certificateGroupBox.Controls.Add(this.thumbprintlabel);
            this.certificateGroupBox.Controls.Add(this.thumbprintTextBox);
            this.certificateGroupBox.Controls.Add(this.selectCertButton);
            this.certificateGroupBox.Controls.Add(this.storeLocationLabel);
            this.certificateGroupBox.Controls.Add(this.storeLocationComboBox);
            this.certificateGroupBox.Controls.Add(this.storeNameComboBox);
            this.certificateGroupBox.Location = new System.Drawing.Point(28, 257);
            this.certificateGroupBox.Name = "certificateGroupBox";
            this.certificateGroupBox.Size = new System.Drawing.Size(507, 100);
            this.certificateGroupBox.TabIndex = 37;
            this.certificateGroupBox.TabStop = false;
            this.certificateGroupBox.Text = "Сертификат для проверки";
            // 
            // OcspTest
            // 
            this.Controls.Add(this.certificateGroupBox);
            this.Controls.Add(this.operatorGroupBox);
            this.Controls.Add(this.validateCertificateCheckBox);
            this.Controls.Add(this.descriptionGroupBox);
            this.Controls.Add(this.ocspAddressTextBox);
            this.Controls.Add(this.tspAddressLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "OcspTest";
            this.Size = new System.Drawing.Size(560, 532);
            this.descriptionGroupBox.ResumeLayout(false);
            this.descriptionGroupBox.PerformLayout();
            this.operatorGroupBox.ResumeLayout(false);
            this.operatorGroupBox.PerformLayout();
            this.certificateGroupBox.ResumeLayout(false);
            this.certificateGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The OCSP address is optional, but when given it must parse as an absolute http or https
        /// URI; for example "ocsp.local/ocsp" fails because it is not absolute. The certificate
        /// thumbprint is required.
        /// </summary>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ocspAddressTextBox.Text))
            {
                // Проверяем параметры теста
                Uri uri;
                if (!(Uri.TryCreate(ocspAddressTextBox.Text, UriKind.Absolute, out uri) 
                    && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)))
                {
                    MessageBox.Show(Resources.WrongServiceAddress, Resources.ErrorMessageBoxTitle,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            if (string.IsNullOrEmpty(thumbprintTextBox.Text))
            {
                MessageBox.Show(Resources.ThumprintNotSetError, Resources.ErrorMessageBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Сохраняем
            var node = (ITestNode)((View)ParentFormView).ScopeNode;
            // A fresh TestConfiguration is built each time, so the Add calls below cannot meet
            // duplicate keys.
            var tc = new TestConfiguration
            {
                TestName = node.GetName(),
                TestType = GetConfigurationTypeName()
            };

            tc.TestParams.Add(ParamOcspAddressStringName, ocspAddressTextBox.Text.Trim());
            tc.TestParams.Add(ParamThumbprintStringName, thumbprintTextBox.Text);
            // SelectedItem holds the enum name that LoadData put in the list, which the
            // constructor later turns back into an enum with Enum.Parse.
            tc.TestParams.Add(StoreNameParamStringName, storeNameComboBox.SelectedItem.ToString());
            tc.TestParams.Add(StoreLocationParamStringName, storeLocationComboBox.SelectedItem.ToString());

            // The three operator keys are saved together or not at all, and the constructor sets
            // operatorThumbprint to null when the key is missing.
            if (!string.IsNullOrEmpty(operatorThumbprintTextBox.Text))
            {
                tc.TestParams.Add(OperatorThumbprintStringName, operatorThumbprintTextBox.Text);
                tc.TestParams.Add(OperatorStoreNameParamStringName, operatorStoreNameComboBox.SelectedItem.ToString());
                tc.TestParams.Add(OperatorStoreLocationParamStringName, operatorStoreLocationComboBox.SelectedItem.ToString());
            }
            // The flag is stored as "True" or "False", which the bool config readers parse back.
            tc.TestParams.Add(ValidateServiceCertificateParamStringName, validateCertificateCheckBox.Checked.ToString());

            // The status is set before LoadTestData hands the new configuration to the node.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);
            node.LoadTestData(tc);

        }

        private void TspAddressTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void ThumbprintTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Changing either store clears the thumbprint, because that thumbprint was picked from the
        /// store that was selected before.
        /// </summary>
        private void StoreNameComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            thumbprintTextBox.Text = string.Empty;
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void StoreLocationComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            thumbprintTextBox.Text = string.Empty;
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void operatorThumbprintTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void operatorStoreNameComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            operatorThumbprintTextBox.Text = string.Empty;
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void operatorStoreLocationComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            operatorThumbprintTextBox.Text = string.Empty;
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Opens the store chosen in the two combo boxes and shows the system picker parented to
        /// this control. A cancelled picker returns an empty collection and leaves the thumbprint
        /// unchanged.
        /// </summary>
        private void SelectCertButtonClick(object sender, EventArgs e)
        {
            var store = (StoreName)Enum.Parse(typeof(StoreName), storeNameComboBox.SelectedItem.ToString());
            var location = (StoreLocation)Enum.Parse(typeof(StoreLocation), storeLocationComboBox.SelectedItem.ToString());

            try
            {
                using (var st = new X509Store(store, location))
                {
                    // OpenExistingOnly makes Open throw a CryptographicException for a store that
                    // does not exist, and the catch below reports that.
                    st.Open(OpenFlags.OpenExistingOnly);

                    var s = X509Certificate2UI.SelectFromCollection(st.Certificates, "Выбор сертификата", "",
                                                                    X509SelectionFlag.SingleSelection,
                                                                    (IntPtr) Handle);
                    if (s.Count != 0)
                    {
                        thumbprintTextBox.Text = s[0].Thumbprint;
                    }
                }
            }
            catch (CryptographicException)
            {
                MessageBox.Show(Resources.CanNotOpenCertificateStoreError, Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The status becomes Changed even when the user cancels or the store fails to open.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Does the same as SelectCertButtonClick, but for the operator certificate and its own
        /// combo boxes.
        /// </summary>
        private void selectCertButtonClick(object sender, EventArgs e)
        {
            var store = (StoreName) Enum.Parse(typeof (StoreName), operatorStoreNameComboBox.SelectedItem.ToString());
            var location =
                (StoreLocation) Enum.Parse(typeof (StoreLocation), operatorStoreLocationComboBox.SelectedItem.ToString());
            try
            {
                using (var st = new X509Store(store, location))
                {
                    st.Open(OpenFlags.OpenExistingOnly);

                    var s = X509Certificate2UI.SelectFromCollection(st.Certificates, "Выбор сертификата", "",
                                                                    X509SelectionFlag.SingleSelection,
                                                                    (IntPtr) Handle);
                    if (s.Count != 0)
                    {
                        operatorThumbprintTextBox.Text = s[0].Thumbprint;
                    }
                }
            }
            catch (CryptographicException)
            {
                MessageBox.Show(Resources.CanNotOpenCertificateStoreError, Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);

        }

        /// <summary>
        /// Clearing the thumbprint is enough to drop the operator certificate: SaveButtonClick then
        /// writes none of the operator keys.
        /// </summary>
        private void cleanOperatorCertButton_Click(object sender, EventArgs e)
        {
            operatorThumbprintTextBox.Text = string.Empty;
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }
        #endregion

        #region Методы переопределения

        public override void Init()
        {
        }

        /// <summary>
        /// Every failure, from a missing certificate to a native error code, is caught and added to
        /// ExceptionList wrapped in OcspTestError. Result.Completed is set only on the success
        /// path.
        /// </summary>
        public override void Test()
        {
            try
            {
                X509Certificate2 cert;
                using (var st = new X509Store(storeName, storeLocation))
                {
                    st.Open(OpenFlags.ReadOnly);
                    // validOnly is false, so expired or untrusted certificates are still found;
                    // only a thumbprint that is absent from the store throws.
                    var certs = st.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
                    if (certs.Count == 0)
                    {
                        throw new Exception(string.Format(Resources.CertificateMissingError, thumbprint, storeLocation, storeName));
                    }
                    cert = certs[0];
                }

                X509Certificate2 operatorCert = null;
                if (!string.IsNullOrEmpty(operatorThumbprint))
                {
                    using (var st = new X509Store(operatorStoreName, operatorStoreLocation))
                    {
                        st.Open(OpenFlags.ReadOnly);
                        var certs = st.Certificates.Find(X509FindType.FindByThumbprint, operatorThumbprint, false);
                        if (certs.Count == 0)
                        {
                            throw new Exception(string.Format(Resources.CertificateMissingError, operatorThumbprint, operatorStoreLocation, operatorStoreName));
                        }
                        operatorCert = certs[0];
                    }
                }

                // A using statement accepts a null resource and skips disposing it, so the
                // operator handle is wrapped only when an operator certificate exists.
                using (new GCPinnedSafeHandle(cert.Handle))
                using (operatorCert == null ? null : new GCPinnedSafeHandle(operatorCert.Handle))
                {
                    PkiTestsCheckResult res;
                    res = GetOcspResult(cert, operatorCert);

                    // A nonzero ErrorCode fails the test. When the HTTP status is not 200 it is
                    // appended to the message, for example "...: 404".
                    if (res.ErrorCode != 0)
                    {
                        if (res.HttpStatus != 200)
                        {
                            throw new Exception(FormatOcspException(res.ErrorCode) + ": " + string.Format("{0}", res.HttpStatus));
                        }
                        else
                        {
                            throw new Exception(FormatOcspException(res.ErrorCode));
                        }
                    }

                    Result.Completed = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionList.Add(new Exception(string.Format(Resources.OcspTestError, ex.Message)));
            }
        }

        /// <summary>
        /// The result is a bitwise combination of three license flags.
        /// </summary>
        public override LicenceTestType GetLicence()
        {
            return
                LicenceTestType.Dss |
                LicenceTestType.Ocsp |
                LicenceTestType.Svs;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.General;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        public override bool MinModeSupported()
        {
            return true;
        }

        /// <summary>
        /// The combo boxes are first filled with every enum name and set to LocalMachine and My, so
        /// SelectedItem is never null in SaveButtonClick or the picker handlers.
        /// </summary>
        public override void LoadData()
        {
            testDescriptionTextBox.Text = friendlyDescription;

            storeLocationComboBox.Items.AddRange(Enum.GetNames(typeof(StoreLocation)));
            storeLocationComboBox.SelectedItem = StoreLocation.LocalMachine.ToString();
            storeNameComboBox.Items.AddRange(Enum.GetNames(typeof(StoreName)));
            storeNameComboBox.SelectedItem = StoreName.My.ToString();
            operatorStoreLocationComboBox.Items.AddRange(Enum.GetNames(typeof(StoreLocation)));
            operatorStoreLocationComboBox.SelectedItem = StoreLocation.LocalMachine.ToString();
            operatorStoreNameComboBox.Items.AddRange(Enum.GetNames(typeof(StoreName)));
            operatorStoreNameComboBox.SelectedItem = StoreName.My.ToString();


            var node = (ITestNode)((View)ParentFormView).ScopeNode;
            TestConfiguration tc = node.GetTestData();

            if (tc.TestParams.Count != 0)
            {
                string tempString;
                if (TryGetStringValueFromConfig(tc, ParamOcspAddressStringName, out tempString,
                                                ""))
                {
                    ocspAddressTextBox.Text = tempString;
                }

                // The store combos are restored before the thumbprints. Setting a combo raises
                // SelectedIndexChanged, which clears its thumbprint box, so the reverse order
                // would wipe the loaded thumbprint.
                if (TryGetStringValueFromConfig(tc, StoreNameParamStringName, out tempString, ""))
                {
                    storeNameComboBox.SelectedItem = tempString;
                }


                if (TryGetStringValueFromConfig(tc, StoreLocationParamStringName, out tempString, ""))
                {
                    storeLocationComboBox.SelectedItem = tempString;
                }

                if (TryGetStringValueFromConfig(tc, ParamThumbprintStringName, out tempString, ""))
                {
                    thumbprintTextBox.Text = tempString;
                }

                if (TryGetStringValueFromConfig(tc, OperatorStoreNameParamStringName, out tempString, ""))
                {
                    operatorStoreNameComboBox.SelectedItem = tempString;
                }

                if (TryGetStringValueFromConfig(tc, OperatorStoreLocationParamStringName, out tempString, ""))
                {
                    operatorStoreLocationComboBox.SelectedItem = tempString;
                }

                if (TryGetStringValueFromConfig(tc, OperatorThumbprintStringName, out tempString, ""))
                {
                    operatorThumbprintTextBox.Text = tempString;
                }

                bool tempBool;
                // When the flag is missing or unreadable the checkbox falls back to checked, which
                // matches the constructor's default of true.
                if (TryGetBoolValueFromConfig(tc, ValidateServiceCertificateParamStringName, out tempBool, false))
                {
                    validateCertificateCheckBox.Checked = tempBool;
                }
                else
                {
                    validateCertificateCheckBox.Checked = true;
                }

                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                // With no saved parameters the form is marked Incomplite, and only the address box
                // is reset.
                ocspAddressTextBox.Text = "";
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }

        private PkiTestsCheckResult GetOcspResult(X509Certificate2 cert, X509Certificate2 operatorCert = null)
        {
            return GetOcspResult(cert, ocspAddress, operatorCert, validateCertificate);
        }

        /// <summary>
        /// Static so that other code can run the same OCSP request with explicit arguments. Memory
        /// for the result struct is allocated by hand, filled by the native call and copied back
        /// with PtrToStructure. On an exception the catch frees it.
        /// </summary>
        internal static PkiTestsCheckResult GetOcspResult(X509Certificate2 certificate, string ocspAddress, X509Certificate2 operatorCertificate = null, bool validateCertificate = true)
        {
            IntPtr destination = IntPtr.Zero;
            try
            {
                destination = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(PkiTestsCheckResult)));
                if (destination == IntPtr.Zero)
                {
                    throw new Exception(Resources.CanNotAllocMemoryError);
                }

                var operatorCertPtr = operatorCertificate == null ? IntPtr.Zero : operatorCertificate.Handle;

                if (string.IsNullOrEmpty(ocspAddress))
                {
                    // An empty address is passed as null rather than as an empty string.
                    GetOcspResponse(certificate.Handle, null, validateCertificate, operatorCertPtr, destination);
                }
                else
                {
                    GetOcspResponse(certificate.Handle, ocspAddress, validateCertificate, operatorCertPtr, destination);
                }

                var res = (PkiTestsCheckResult) Marshal.PtrToStructure(destination, typeof (PkiTestsCheckResult));
                // The buffer is freed once the struct has been copied. destination is then set to
                // zero so that the catch block cannot free it a second time.
                Marshal.FreeHGlobal(destination);
                // KeepAlive keeps both certificate objects reachable until after the native call,
                // so their handles are not released while native code still uses them.
                GC.KeepAlive(certificate);
                GC.KeepAlive(operatorCertificate);
                destination = IntPtr.Zero;

                return res;
            }
            catch (Exception)
            {
                if (destination != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(destination);
                }
                throw;
            }
        }

        /// <summary>
        /// Keys are uint while error codes arrive as int, so FormatOcspException casts the code
        /// before the lookup; the cast keeps the bit pattern.
        /// </summary>
        internal static readonly Dictionary<uint, string> OcspErrCodeDescriptions = new Dictionary<uint, string>() {
            { 0xC2110100, "При попытке отправки запроса возникла ошибка HTTP" },
            { 0xC2110101, "Указанный тип аутентификации запрещен групповой политикой" },
            { 0xC2110102, "Указанный тип аутентификации прокси-сервера запрещен групповой политикой" },
            { 0xC2110103, "Указанная служба OCSP запрещена групповой политикой" },
            { 0xC2110104, "Встречено расширение (AcceptableTypes или Nonce), запрещенное групповой политикой" },
            { 0xC2110110, "Подписанные OCSP-запросы запрещены политикой" },
            { 0xC2110111, "Неподписанные OCSP-запросы запрещены политикой" },
            { 0xC2110120, "Поля \"Nonce\" OCSP-запроса и ответа не совпадают" },
            { 0xC2110121, "Не задан адрес службы OCSP" },
            { 0xC2110122, "OCSP-ответ просрочен по значению поля \"ProducedAt\" или \"NextUpdate\"" },
            { 0xC2110123, "Значение поля \"ThisUpdate\" OCSP-ответа просрочено" },
            { 0xC2110114, "Значение поля \"NextUpdate\" OCSP-ответа меньше значения \"ThisUpdate\"" },
            { 0xC2110125, "В OCSP-ответе не найден запрашиваемый статус сертификата" },
            { 0xC2110126, "Сертификат отозван" },
            { 0xC2110127, "Статус сертификат не известен" },
            { 0xC2110128, "Получен OCSP-ответ с ошибкой" },
            { 0x80072F8F, "Неавторизованный доступ к OCSP службе" }
        };

        /// <summary>
        /// Возвращает отформатированную строку с сообщением об ошибке
        /// </summary>
        internal static string FormatOcspException(int errorCode)
        {
            // The lookup is tried only when bits 16 and up of the code, masked with 8191, equal
            // 529. For 0xC2110100 as a signed int, the shift gives 0xFFFFC211, the mask gives
            // 0x211 and 0x211 is 529, so that code's description is used. Any other code gets the
            // system message from Win32Exception.
            string description;
            if (((errorCode >> 16) & 8191) == 529 && OcspErrCodeDescriptions.TryGetValue((uint)errorCode, out description))
            {
                // Format X of a negative int prints its two's complement bits, so 0xC2110126
                // appears as "0xC2110126" and not as a negative number.
                return string.Format("Произошла ошибка при получении OCSP-ответа 0x{0:X}: {1}", errorCode, description);
            }

            var exception = new Win32Exception(errorCode);
            return string.Format("Произошла ошибка с кодом 0x{0:X}: {1}", errorCode, exception.Message);
        }
        #endregion
    }
}
