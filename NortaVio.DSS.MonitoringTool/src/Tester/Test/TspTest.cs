/*
 * Checks a time-stamp (TSP) service and also edits that check's settings. The constructor that
 * takes configuration reads the address, hash OID and certificate flag. Test passes these to the
 * native GetTspStamp through an unmanaged buffer and reads back a result structure; a nonzero
 * error code becomes a message in ExceptionList. The parameterless constructor builds the WinForms
 * controls instead. LoadData fills them from the node's stored configuration and SaveButtonClick
 * writes a new configuration back to the node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Tester.Structs;
using NortaVio.DSS.MonitoringTool.Properties;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class TspTest : TestBase
    {
        #region .: Тесты :.

        /// <summary>
        /// The address is passed as a wide string and the hash OID follows CharSet.Auto. The result
        /// pointer must point to a buffer as large as PkiTestsCheckResult. SetLastError lets a
        /// caller read the native error code afterwards.
        /// </summary>
        [DllImport("OcspWrapper.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetTspStamp(
            [MarshalAs(UnmanagedType.LPWStr)] string address,
            string hashAlgOid,
            IntPtr result,
            bool verifyCertificate = true);

        #endregion

        #region .: Параметры :.

        private const string ParamStringName = "TspAddress";

        private const string ValidateServiceCertificateParamStringName = "ValidateResponseCertificate";

        private const string ParamHashOidStringName = "HashOid";

        #endregion

        #region .: Поля :.

        private readonly string tspAddress;

        private readonly string hashOid;

        private readonly bool validateCertificate;

        private readonly string displayName = "Тест TSP-службы";

        private readonly string friendlyDescription = Resources.TspAvailiabilityTestDescription;

        private Button saveButton;

        private Label statusLabel;

        private Label testDescriptionLabel;

        private TextBox testDescriptionTextBox;

        private Label testTypeLabel;

        private Label tspAddressLabel;

        private TextBox tspAddressTextBox;

        private Label hashAlgLabel;

        private ComboBox hashAlgComboBox;

        private CheckBox validateCertificateCheckBox;

        #endregion

        #region .: Конструкторы :.

        public TspTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration) : base(configSettings, testConfiguration)
        {
            // The address is required. The hash OID falls back to the GOST 34.11-2001 entry of
            // HashOids, and certificate validation falls back to true.
            GetStringValueFromConfig(testConfiguration, ParamStringName, out tspAddress);
            TryGetStringValueFromConfig(testConfiguration, ParamHashOidStringName, out hashOid, "1.2.643.2.2.9");
            TryGetBoolValueFromConfig(testConfiguration, ValidateServiceCertificateParamStringName, out validateCertificate, true);
        }

        /// <summary>
        /// Builds only the editing controls and reads no configuration. Each instance therefore
        /// serves either running or editing.
        /// </summary>
        public TspTest()
        {
            InitializeComponent();
        }

        #endregion

        #region .: Методы из базового класса  :.

        /// <inheritdoc />
        public override void Init()
        {
            // do nothing
        }

        /// <inheritdoc />
        public override void Test()
        {
            try
            {

                // Completed is set only when the error code is zero. Any exception, including
                // those thrown just below, is added to ExceptionList instead of escaping.
                var tspTestResult = GetTspResult();

                // произошла ошибка в процессе получения статуса
                if (tspTestResult.ErrorCode != 0)
                {
                    // ошибка при обращении к http-серверу
                    if (tspTestResult.HttpStatus != 200)
                    {
                        // A non-200 HTTP status is appended to the decoded error, e.g. "...: 404".
                        throw new Exception(FormatTspException(tspTestResult.ErrorCode) + ": " + string.Format("{0}", tspTestResult.HttpStatus));
                    }

                    throw new Exception(FormatTspException(tspTestResult.ErrorCode));

                }
                Result.Completed = true;
            }
            catch (Exception e)
            {
                ExceptionList.Add(new Exception(
                    string.Format(Resources.TspTestError,
                    e.Message)));
            }
        }

        /// <inheritdoc />
        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.Tsp | LicenceTestType.Dss;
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

        #endregion

        #region .: Методы и свойства :.

        /// <summary>
        /// Получить состояние TSP-сервиса из данных конфигурации.
        /// </summary>
        /// <returns>Состояние TSP-сервиса.</returns>
        private PkiTestsCheckResult GetTspResult()
        {
            return GetTspResult(tspAddress, hashOid, validateCertificate);
        }

        /// <summary>
        /// Получить состояние TSP-сервиса.
        /// </summary>
        /// <param name="tspAddress">Адрес TSP-сервиса.</param>
        /// <param name="hashOid">OID алгоритма расчета хеша для проверки цепочки сертификатов.</param>
        /// <param name="validateCertificate">Проверять ли сертификат.</param>
        /// <returns>Состояние TSP-сервиса.</returns>
        internal static PkiTestsCheckResult GetTspResult(string tspAddress, string hashOid, bool validateCertificate = true)
        {
            // The native call writes its result into this buffer, and the structure is copied out
            // of it afterwards. The Boolean returned by GetTspStamp is not examined; the outcome
            // is read only from ErrorCode and HttpStatus.
            var pUnManagedtspTestResult = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(PkiTestsCheckResult)));
            if (pUnManagedtspTestResult == IntPtr.Zero)
            {
                throw new Exception(Resources.CanNotAllocMemoryError);
            }
            try
            {
                GetTspStamp(tspAddress, hashOid, pUnManagedtspTestResult, validateCertificate);
            }
            catch (Exception e)
            {
                // When the native side left a last error, its number is added to the message and
                // the exception is rethrown. The new exception carries the original's inner
                // exception.
                if (Marshal.GetLastWin32Error() != 0)
                {
                    throw new Exception(e.Message + string.Format(": {0}", Marshal.GetLastWin32Error()),
                                        e.InnerException);
                }
                throw;
            }
            var tspTestResult =
                (PkiTestsCheckResult)Marshal.PtrToStructure(
                    pUnManagedtspTestResult,
                    typeof(PkiTestsCheckResult));
            Marshal.FreeHGlobal(pUnManagedtspTestResult);

            return tspTestResult;
        }

        /// <summary>
        /// Keys are unsigned HRESULTs that share the facility FormatTspException tests for. The
        /// table is consulted only for that facility.
        /// </summary>
        internal static readonly Dictionary<uint, string> TspErrCodeDescriptions = new Dictionary<uint, string>
            {
                { 0xC2100100, "При попытке отправки запроса возникла ошибка HTTP" },
                { 0xC2100101, "Указанный тип аутентификации запрещен групповой политикой" },
                { 0xC2100102, "Указанный тип аутентификации прокси-сервера запрещен групповой политикой" },
                { 0xC2100103, "Указанная служба штампов запрещена групповой политикой" },
                { 0xC2100104, "Использование поля Nonce запрещено групповой политикой" },

                { 0xC2100110, "Указанный алгоритм хеширования запрещен групповой политикой" },
                { 0xC2100111, "Указанный \"PolicyID\" запрещен групповой политикой" },

                { 0xC2100120, "Значение полей \"Nonce\" запроса и штампа не совпадают" },
                { 0xC2100121, "Не задан адрес службы штампов времени" },
                { 0xC2100122, "Штамп времени просрочен (выдан слишком давно)" },
                { 0xC2100123, "В запросе отсутствует хэш-значение" },
                { 0xC2100124, "Получен ответ службы штампов времени с ошибкой" }
            };

        internal static string FormatTspException(int errorCode)
        {
            // Bits 16–28 of an HRESULT hold its facility. For example, 0xC2100100 as an int is
            // negative: shifting right by 16 gives 0xFFFFC210, and masking gives 0x210, so the
            // code is looked up. The unchecked cast to uint restores 0xC2100100 to match the key.
            // Codes in other facilities, or missing from the table, get the Win32 system message
            // instead.
            if (((errorCode >> 16) & 0x1FFF) == 0x210)
            {
                var code = unchecked((uint)errorCode);
                string description;
                if (TspErrCodeDescriptions.TryGetValue(code, out description))
                {
                    return string.Format("Произошла ошибка при получении штампа времени 0x{0:X}: {1}", code, description);
                }
            }

            var win32Exception = new System.ComponentModel.Win32Exception(errorCode);
            return string.Format("Произошла ошибка с кодом 0x{0:X}: {1}", errorCode, win32Exception.Message);
        }

        #endregion

        #region .: Получение и запись тестов :.

        /// <summary>
        /// Keys are what the combo box shows; values are the OIDs stored in configuration and
        /// passed to the native call.
        /// </summary>
        internal static readonly Dictionary<string, string> HashOids = new Dictionary<string, string>
            {
                {"ГОСТ 34.11-2001", "1.2.643.2.2.9"},
                {"ГОСТ 34.11-2012 256", "1.2.643.7.1.1.2.2"},
                {"ГОСТ 34.11-2012 512", "1.2.643.7.1.1.2.3"},
                {"Sha1", "1.3.14.3.2.26"},
                {"Sha256", "2.16.840.1.101.3.4.2.1"},
                {"Sha3 256", "2.16.840.1.101.3.4.2.8"},
                {"Sha3 512", "2.16.840.1.101.3.4.2.10"}
            };

        /// <inheritdoc />
        public override bool MinModeSupported()
        {
            return true;
        }

        /// <summary>
        /// Загрузить данные теста из конфигурации.
        /// </summary>
        public override void LoadData()
        {
            // заполнение информации о тесте
            testDescriptionTextBox.Text = friendlyDescription;

            // Setting the combo index and the address text below raises their change handlers,
            // which mark the status as changed. That is why the final status is written last.
            var testNode = (ITestNode) ParentFormView.ScopeNode;
            hashAlgComboBox.Items.AddRange(HashOids.Keys.ToArray());
            hashAlgComboBox.SelectedIndex = 0;
            var config = testNode.GetTestData();

            // конфигурации нет
            if (config.TestParams.Count == 0)
            {
                tspAddressTextBox.Text = "";
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
                testTypeLabel.Text = GetTestDisplayName();
                return;
            }

            // параметры
            string tspAddress;
            if (TryGetStringValueFromConfig(config, ParamStringName, out tspAddress, ""))
                tspAddressTextBox.Text = tspAddress;

            string hashOid;
            if (TryGetStringValueFromConfig(config, ParamHashOidStringName, out hashOid, ""))
            {
                // Reverse lookup from the stored OID back to its display name.
                hashAlgComboBox.SelectedItem = HashOids.Keys.FirstOrDefault(k => HashOids[k] == hashOid);
            }

            bool validateCertificate;
            // If the flag is missing or unreadable the box is checked, matching the default used
            // by the running constructor.
            validateCertificateCheckBox.Checked = TryGetBoolValueFromConfig(config, ValidateServiceCertificateParamStringName,
                                                                   out validateCertificate, false) ? validateCertificate : true;

            // статус
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            testTypeLabel.Text = GetTestDisplayName();
        }

        #endregion

        #region .: Загрузка элементов и обработка событий :.

        /// <summary>
        /// Инициализация компонентов.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.tspAddressLabel = new System.Windows.Forms.Label();
            this.tspAddressTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.hashAlgLabel = new System.Windows.Forms.Label();
            this.hashAlgComboBox = new System.Windows.Forms.ComboBox();
            this.validateCertificateCheckBox = new System.Windows.Forms.CheckBox();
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
            this.saveButton.Location = new System.Drawing.Point(335, 233);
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
            this.tspAddressLabel.Location = new System.Drawing.Point(17, 152);
            this.tspAddressLabel.Name = "tspAddressLabel";
            this.tspAddressLabel.Size = new System.Drawing.Size(104, 13);
            this.tspAddressLabel.TabIndex = 10;
            this.tspAddressLabel.Text = "Адрес TSP службы";
            // 
            // tspAddressTextBox
            // 
            this.tspAddressTextBox.Location = new System.Drawing.Point(152, 149);
            this.tspAddressTextBox.Name = "tspAddressTextBox";
            this.tspAddressTextBox.Size = new System.Drawing.Size(258, 20);
            this.tspAddressTextBox.TabIndex = 11;
            this.tspAddressTextBox.TextChanged += new System.EventHandler(this.TspAddressTextBoxTextChanged);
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
            // hashAlgLabel
            // 
            this.hashAlgLabel.AutoSize = true;
            this.hashAlgLabel.Location = new System.Drawing.Point(17, 182);
            this.hashAlgLabel.Name = "hashAlgLabel";
            this.hashAlgLabel.Size = new System.Drawing.Size(126, 13);
            this.hashAlgLabel.TabIndex = 14;
            this.hashAlgLabel.Text = "Алгоритм хэширования";
            // 
            // hashAlgComboBox
            // 
            this.hashAlgComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.hashAlgComboBox.FormattingEnabled = true;
            this.hashAlgComboBox.Location = new System.Drawing.Point(152, 178);
            this.hashAlgComboBox.Name = "hashAlgComboBox";
            this.hashAlgComboBox.Size = new System.Drawing.Size(258, 21);
            this.hashAlgComboBox.TabIndex = 19;
            this.hashAlgComboBox.SelectedIndexChanged += new System.EventHandler(this.HashAlgComboBoxSelectedIndexChanged);
            // 
            // validateCertificateCheckBox
            // 
            this.validateCertificateCheckBox.AutoSize = true;
            this.validateCertificateCheckBox.Checked = true;
            this.validateCertificateCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.validateCertificateCheckBox.Location = new System.Drawing.Point(20, 209);
            this.validateCertificateCheckBox.Name = "validateCertificateCheckBox";
            this.validateCertificateCheckBox.Size = new System.Drawing.Size(186, 17);
            this.validateCertificateCheckBox.TabIndex = 20;
            this.validateCertificateCheckBox.Text = "Проверять сертификат службы";
            this.validateCertificateCheckBox.UseVisualStyleBackColor = true;
            // 
            // TspTest
            // 
            this.Controls.Add(this.validateCertificateCheckBox);
            this.Controls.Add(this.hashAlgComboBox);
            this.Controls.Add(this.hashAlgLabel);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.tspAddressTextBox);
            this.Controls.Add(this.tspAddressLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "TspTest";
            this.Size = new System.Drawing.Size(560, 320);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Сохранение данных конфигурации.
        /// </summary>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            Uri tspAddress;
            // Only absolute http or https addresses are saved. Anything else shows an error and
            // keeps the previous configuration.
            if (!Uri.TryCreate(tspAddressTextBox.Text, UriKind.Absolute, out tspAddress) ||
                (tspAddress.Scheme != Uri.UriSchemeHttp && tspAddress.Scheme != Uri.UriSchemeHttps))
            {
                MessageBox.Show(Resources.WrongServiceAddress, Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var testNode = (ITestNode) ParentFormView.ScopeNode;

            // A new configuration replaces all three parameters, so the Add calls below cannot
            // meet an existing key. The address is trimmed and the flag is stored as "True" or
            // "False".
            var newConfig = new TestConfiguration
            {
                TestName = testNode.GetName(),
                TestType = GetConfigurationTypeName()
            };

            // данные теста
            newConfig.TestParams.Add(ParamStringName, tspAddressTextBox.Text.Trim());
            newConfig.TestParams.Add(ParamHashOidStringName, HashOids[hashAlgComboBox.SelectedItem.ToString()]);
            newConfig.TestParams.Add(ValidateServiceCertificateParamStringName, validateCertificateCheckBox.Checked.ToString());
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            // Saving gives the new configuration to the tree node; LoadData later reads it back
            // from there.
            testNode.LoadTestData(newConfig);
        }

        /// <summary>
        /// Обработчик изменения адреса TSP-службы.
        /// </summary>
        private void TspAddressTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Обработчик изменения алгоритма хэширования.
        /// </summary>
        private void HashAlgComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }
        #endregion
    }
}
