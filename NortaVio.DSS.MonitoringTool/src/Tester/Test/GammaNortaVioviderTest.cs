/*
 * Checks how many bytes of gamma a cryptographic provider has left and reports when that amount
 * gets low, and also serves as the settings panel for this check. An instance made with a
 * configuration reads the provider name, provider type and warning threshold in its constructor,
 * and Test then asks the provider for its state and records warnings or errors in ExceptionList.
 * An instance made without arguments builds the controls: LoadData fills them from the selected
 * node's stored configuration, the save button writes a new configuration back to that node, and
 * the view button queries the provider directly from the typed values. Both paths share the static
 * GetNortaVioviderStatus helper, which opens a provider context, reads the fourth 4-byte field of
 * the provider's CSP_INFO block and closes the context again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows.Forms;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.Common.Utils.Native;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    /// <summary>
    /// Тест отслеживания состояния гаммы криптопровайдера
    /// </summary>
    internal class GammaNortaVioviderTest : TestBase
    {
        /// <summary>
        /// Максимальное потребление гаммы для ключа 107 Kbyte, округляем до 108 Kbyte 
        /// </summary>
        private const int MaxGammaConsumptionPerKey = 108;

        /// <summary>
        /// Configuration keys for the three settings; the constructor and LoadData read them and
        /// SaveButtonClick writes them, so all three places must use the same names.
        /// </summary>
        private const string ParamProvNameName = "ProvName";
        private const string ParamProvTypeName = "ProvType";
        private const string ParamGammaWarningDeltaName = "WarningGammaDelta";

        /// <summary>
        /// Флаги получения контекста криптопровайдера (CRYPT_VERIFYCONTEXT | CRYPT_SILENT)
        /// </summary>
        private const uint AcquireContextFlags = 0xF0000040;

        /// <summary>
        /// Параметр криптопровайдера для получения структуры CSP_INFO
        /// </summary>
        private const uint ProvParamCspInfo = 118;

        /// <summary>
        /// Имя криптопровайдера (строка типа \\.\HWND2 или HWND2) 
        /// </summary>
        private readonly string provName;

        /// <summary>
        /// Тип криптопровайдера
        /// </summary>
        private readonly uint provType;

        /// <summary>
        /// Дельта для предупреждения об оставшейся гамме
        /// </summary>
        private readonly long gammaWarningDelta;

        /// <summary>
        /// Display name 
        /// </summary>
        private readonly string displayName = "Тест количества оставшихся ключей указанного криптопровайдера";

        /// <summary>
        /// Friendly description.
        /// </summary>
        private readonly string friendlyDescription = Resources.GammaNortaVioviderTestDescription;

        /// <summary>
        /// Initializes a new instance of the GammaNortaVioviderTest class.
        /// </summary>
        /// <param name="configSettings"></param>
        /// <param name="testConfiguration"></param>
        public GammaNortaVioviderTest(Configuration.TestContainerConfiguration configSettings,
                                       Configuration.TestConfiguration testConfiguration) : base(configSettings, testConfiguration)
        {
            // The provider name is read without any check of its own here; an empty name reaches
            // CryptAcquireContext unchanged.
            GetStringValueFromConfig(testConfiguration, ParamProvNameName, out provName);

            // Starts as an empty string so the variable has a value before the out call.
            var strProvType = "";
            
            // A missing key and a value that does not parse as uint both raise the same
            // ArgumentException naming the parameter.
            if(!TryGetStringValueFromConfig(testConfiguration, ParamProvTypeName, out strProvType)
                || !uint.TryParse(strProvType, out provType))
                throw new ArgumentException(string.Format(Resources.CanNotReadParamError, ParamProvTypeName));

            var strGammaWarningDelta = "";
            // The threshold is read as a string and then parsed as a long.
            GetStringValueFromConfig(testConfiguration, ParamGammaWarningDeltaName, out strGammaWarningDelta);

            // The threshold must be a whole number of at least 1, so "0", "-5" and "abc" all fail.
            // For example, "10800" gives a warning level of 10800 bytes, which Test reports as
            // about 100 keys.
            if(!long.TryParse(strGammaWarningDelta, out gammaWarningDelta) || gammaWarningDelta < 1)
                throw new ArgumentException(string.Format(Resources.ParamIsNotValidIntError, ParamGammaWarningDeltaName));
        }

        /// <summary>
        /// Initializes a new instance of the GammaNortaVioviderTest class.
        /// </summary>
        public GammaNortaVioviderTest()
        {
            // Only this constructor creates the controls. The configuration fields keep their
            // defaults here (null name, zero type and zero delta), so this instance serves the
            // editing panel and not Test.
            InitializeComponent();
        }

        #region public members
        /// <summary>
        /// Метод получающий список лицензий, необходимых для данного теста
        /// </summary>
        /// <returns>Лицензии, необходимые для данного теста</returns>
        public override LicenceTestType GetLicence()
        {
            // Returns one flag value that combines six licence types with bitwise OR.
            return LicenceTestType.Dss
                    | LicenceTestType.CaRa
                    | LicenceTestType.CaCa
                    | LicenceTestType.Tsp
                    | LicenceTestType.Ocsp
                    | LicenceTestType.Svs;
        }

        /// <summary>
        /// Метод получающий тип сета тестов, к которому принадлежит данный тест
        /// </summary>
        /// <returns>Тип сета тестов, к которому принадлежит данный тест</returns>
        public override TestSetType GetTestSet()
        {
            return TestSetType.General;
        }

        /// <summary>
        /// Метод, возвращающий признак того, что данный тест работает в логическом режиме
        /// </summary>
        /// <returns></returns>
        public override bool MinModeSupported()
        {
            return true;
        }

        /// <summary>
        /// Метод получающий отображаемое имя теста
        /// </summary>
        /// <returns>Название теста для отображения в User Interface</returns>
        public override string GetTestDisplayName()
        {
            return displayName;
        }

        /// <summary>
        /// Implements process of the running test.
        /// </summary>
        public override void Init()
        {           
        }

        /// <summary>
        /// Реализует метод базового класса
        /// </summary>
        public override void Test()
        {
            // Any exception from the provider query lands in ExceptionList as one error message,
            // and Result.Completed is then left unset.
            try
            {
                // Opens a new provider context on every run; nothing is cached between runs.
                var gammaCurrState = GetNortaVioviderStatus(provName, provType);
                // Worked example: with a delta of 10800 and 5000 bytes left, a warning is added
                // that quotes 10800 / 108 = 100 keys by integer division. The error check below
                // does not fire because 5000 is at least 108.
                if (gammaCurrState < gammaWarningDelta)
                    ExceptionList.Add(new WarningException(string.Format(Resources.ProvGammaIsLessThanExpected, provName, gammaWarningDelta, gammaWarningDelta / MaxGammaConsumptionPerKey)));
                // Runs on its own, not as an alternative to the warning. With 100 bytes left, both
                // the warning and this error are added, because less than one key's worth of gamma
                // remains.
                if(gammaCurrState < MaxGammaConsumptionPerKey)
                    ExceptionList.Add(new Exception(string.Format(Resources.HsmGammaEnded, provName)));
                // Reached even when warnings or errors were added above; only a thrown exception
                // skips it.
                Result.Completed = true;
            }
            catch (Exception ex)
            {
                ExceptionList.Add(new Exception(string.Format(Resources.TestSimpleNortavioviderLogError, ex.Message)));
            }
        }

        /// <summary>
        /// Implements loading of test data.
        /// </summary>
        public override void LoadData()
        {
            testDescriptionTextBox.Text = friendlyDescription;
            // Reads the configuration stored on the node this panel belongs to, not the fields set
            // by the constructor.
            var testConfig = ((ITestNode)ParentFormView.ScopeNode).GetTestData();
            // Each stored value is copied into its box only if the key is present. A missing key
            // leaves that box's previous text in place.
            if (testConfig.TestParams.Count != 0)
            {
                var strProvName = "";
                if(TryGetStringValueFromConfig(testConfig, ParamProvNameName, out strProvName)){
                    provNameTextBox.Text = strProvName;
                }

                var strProvType = "";
                if(TryGetStringValueFromConfig(testConfig, ParamProvTypeName, out strProvType))
                {
                    provTypeTextBox.Text = strProvType;
                }

                var gammaWarningDelta = 0;
                // The threshold is read here as an int, while the constructor and SaveButtonClick
                // treat it as a long.
                if(TryGetIntValueFromConfig(testConfig, ParamGammaWarningDeltaName, out gammaWarningDelta))
                {
                    gammaDeltaWarningTextBox.Text = gammaWarningDelta.ToString();
                }
                          
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                // When there are no parameters at all, only the name box is cleared; the type and
                // threshold boxes keep whatever they held.
                provNameTextBox.Text = "";
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
            }
            // The title label is set in both branches.
            testTypeLabel.Text = GetTestDisplayName();
        }

        /// <summary>
        /// Получить состояние криптопровайдера
        /// </summary>
        /// <param name="provName">Имя криптопровайдера (строка типа \\.\HWND2 или HWND2)</param>
        /// <param name="provType">Тип криптопровайдера</param>
        protected static int GetNortaVioviderStatus(string provName, uint provType)
        {
            // The handle exists before the try block so the finally block can test it even if the
            // acquire call throws.
            var hProv = new SafeCryptProviderHandle();
            try
            {
                // Opens a context for the given provider with no key container (null) and the
                // flags from AcquireContextFlags. On failure, the last Win32 error becomes a
                // CryptographicException.
                var result = NativeMethods.CryptAcquireContext(out hProv, null, provName, provType, AcquireContextFlags);
                if (result == false)
                    throw new CryptographicException(Marshal.GetLastWin32Error());

                // Определяем размер буфера для структуры CSP_INFO
                uint bufferSize = 0;
                // First call, with a null buffer and size 0: this asks the provider how large the
                // CSP_INFO data is and writes that size into bufferSize.
                result = NativeMethods.CryptGetProvParam(
                    hProv,
                    ProvParamCspInfo,
                    IntPtr.Zero,
                    ref bufferSize,
                    0);

                // The error code is read straight after the call. A size query may report false
                // with ERROR_MORE_DATA, and that case is accepted as success; any other failure
                // throws.
                int ec = Marshal.GetLastWin32Error();
                if (result == false && ec != NativeMethods.ERROR_MORE_DATA)
                {
                    // The parameterless Win32Exception takes the calling thread's last Win32
                    // error, and its message and HResult go into the exception text.
                    var win32Exception = new Win32Exception();
                    throw new CryptographicException(
                        $"Не удалось получить размер буфера для структуры CSP_INFO. Ошибка: [{win32Exception.Message}]. Код: [0x{win32Exception.HResult:x8}].");
                }

                // The unmanaged buffer has exactly the reported size and is freed when the using
                // block ends, including on an early throw.
                using (HGlobalSafeHandle buffer = new HGlobalSafeHandle((int)bufferSize))
                {
                    // Получаем содержимое структуры CSP_INFO
                    result = NativeMethods.CryptGetProvParam(
                        hProv,
                        ProvParamCspInfo,
                        buffer,
                        ref bufferSize,
                        0);

                    // Second call, which fills the buffer; bufferSize is passed again by ref.
                    if (result == false)
                    {
                        var win32Exception = new Win32Exception();
                        throw new CryptographicException($"Не удалось получить структуру CSP_INFO. Ошибка: [{win32Exception.Message}]. Код: [0x{win32Exception.HResult:x8}].");
                    }

                    // The buffer converts to an IntPtr and is used as a cursor that moves forward
                    // 4 bytes after each field.
                    IntPtr point = buffer;

                    //uint dwVersion
                    byte[] bytePack = new byte[sizeof(int)];
                    // The first field is copied from the start of the buffer, at offset 0.
                    Marshal.Copy(buffer, bytePack, 0, bytePack.Length);
                    // The four bytes are reversed before BitConverter.ToInt32, so the field is
                    // read in the opposite byte order from the host's.
                    var dwVersion = BitConverter.ToInt32(bytePack.Reverse().ToArray(), 0);
                    // Moves the cursor 4 bytes to the next field.
                    point = point + (bytePack.Length * sizeof(byte));

                    //uint dwProviderType
                    bytePack = new byte[sizeof(int)];
                    // The second field, at offset 4, is read the same way.
                    Marshal.Copy(point, bytePack, 0, bytePack.Length);
                    var dwProviderType = BitConverter.ToInt32(bytePack.Reverse().ToArray(), 0);
                    point = point + (bytePack.Length * sizeof(byte));

                    //uint dwContextCacheSize
                    bytePack = new byte[sizeof(int)];
                    // The third field, at offset 8, is read the same way.
                    Marshal.Copy(point, bytePack, 0, bytePack.Length);
                    var dwContextCacheSize = BitConverter.ToInt32(bytePack.Reverse().ToArray(), 0);
                    point = point + (bytePack.Length * sizeof(byte));

                    //uint dwKeyExchangeKeySizeIncrement
                    bytePack = new byte[sizeof(int)];
                    Marshal.Copy(point, bytePack, 0, bytePack.Length);
                    // The fourth field, at offset 12, is the value this method returns as the
                    // number of gamma bytes left. The first three values are read only to step
                    // past them.
                    var dwGammaSize = BitConverter.ToInt32(bytePack.Reverse().ToArray(), 0);
                 
                    return dwGammaSize;
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack; the finally block still runs first.
                throw;
            }
            finally
            {
                // Closes the context whether the method returns or throws, as long as the acquire
                // call gave back a valid handle.
                if (!hProv.IsInvalid)
                    hProv.Close();
            }
        }
      
        #endregion
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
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
            this.decorationBytesTextBox = new System.Windows.Forms.TextBox();
            this.gammaDeltaWarningTextBox = new System.Windows.Forms.TextBox();
            this.warningLabel = new System.Windows.Forms.Label();
            this.GetCurrentParamsButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(372, 295);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(422, 269);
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
            this.provNameTextBox.Location = new System.Drawing.Point(162, 149);
            this.provNameTextBox.Name = "provNameTextBox";
            this.provNameTextBox.Size = new System.Drawing.Size(335, 20);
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
            this.provTypeTextBox.Location = new System.Drawing.Point(162, 181);
            this.provTypeTextBox.Name = "provTypeTextBox";
            this.provTypeTextBox.Size = new System.Drawing.Size(335, 20);
            this.provTypeTextBox.TabIndex = 15;
            this.provTypeTextBox.TextChanged += new System.EventHandler(this.ProvTypeTextBoxTextChanged);
            // 
            // decorationBytesTextBox
            // 
            this.decorationBytesTextBox.Enabled = false;
            this.decorationBytesTextBox.Location = new System.Drawing.Point(447, 207);
            this.decorationBytesTextBox.Name = "decorationBytesTextBox";
            this.decorationBytesTextBox.Size = new System.Drawing.Size(50, 20);
            this.decorationBytesTextBox.TabIndex = 22;
            this.decorationBytesTextBox.Text = "байт";
            this.decorationBytesTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // gammaDeltaWarningTextBox
            // 
            this.gammaDeltaWarningTextBox.Location = new System.Drawing.Point(162, 207);
            this.gammaDeltaWarningTextBox.Name = "gammaDeltaWarningTextBox";
            this.gammaDeltaWarningTextBox.Size = new System.Drawing.Size(286, 20);
            this.gammaDeltaWarningTextBox.TabIndex = 21;
            // 
            // warningLabel
            // 
            this.warningLabel.Location = new System.Drawing.Point(17, 210);
            this.warningLabel.Name = "warningLabel";
            this.warningLabel.Size = new System.Drawing.Size(148, 29);
            this.warningLabel.TabIndex = 20;
            this.warningLabel.Text = "Предупреждать об истечении гаммы за";
            // 
            // GetCurrentParamsButton
            // 
            this.GetCurrentParamsButton.Location = new System.Drawing.Point(20, 252);
            this.GetCurrentParamsButton.Name = "GetCurrentParamsButton";
            this.GetCurrentParamsButton.Size = new System.Drawing.Size(124, 40);
            this.GetCurrentParamsButton.TabIndex = 23;
            this.GetCurrentParamsButton.Text = "Просмотреть текущие параметры";
            this.GetCurrentParamsButton.UseVisualStyleBackColor = true;
            this.GetCurrentParamsButton.Click += new System.EventHandler(this.GetCurrentParamsButtonClick);
            // 
            // GammaNortaVioviderTest
            // 
            this.Controls.Add(this.GetCurrentParamsButton);
            this.Controls.Add(this.decorationBytesTextBox);
            this.Controls.Add(this.gammaDeltaWarningTextBox);
            this.Controls.Add(this.warningLabel);
            this.Controls.Add(this.provTypeTextBox);
            this.Controls.Add(this.provTypeLabel);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.provNameTextBox);
            this.Controls.Add(this.provNameLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "GammaNortaVioviderTest";
            this.Size = new System.Drawing.Size(560, 320);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region private members
        /// <summary>
        /// Событие клика по кнопке Сохранить
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            // The provider type must parse as a positive int, or an error box is shown and nothing
            // is saved.
            var strProvType = provTypeTextBox.Text;
            int iProvType;
            if(!int.TryParse(strProvType, out iProvType) || iProvType <= 0)
            {
                MessageBox.Show(Resources.WrongProvType, Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The threshold must be a long of at least 1, the same rule the constructor uses; the
            // message quotes long.MaxValue as the limit.
            var strDeltaValue = gammaDeltaWarningTextBox.Text;
            long deltaValue;
            if (!long.TryParse(strDeltaValue, out deltaValue) || deltaValue < 1)
            {
                MessageBox.Show(string.Format(Resources.WrongParamDeltaValue, long.MaxValue), Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The same type text is parsed again as a uint of at least 1, the form the constructor
            // needs.
            var strProvider = provTypeTextBox.Text;
            uint provider;
            if (!uint.TryParse(strProvider, out provider) || provider < 1)
            {
                MessageBox.Show(string.Format(Resources.WrongParamDeltaValue, uint.MaxValue), Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Builds a fresh configuration for the selected node instead of editing the old one,
            // so only these three parameters are stored.
            ITestNode selNode = (ITestNode) ParentFormView.ScopeNode;
            Configuration.TestConfiguration curConfig = new Configuration.TestConfiguration();
            curConfig.TestName = selNode.GetName();
            curConfig.TestType = GetConfigurationTypeName();
            // The provider name is stored exactly as typed and is not checked; an empty name
            // passes.
            curConfig.TestParams.Add(ParamProvNameName, provNameTextBox.Text);
            curConfig.TestParams.Add(ParamProvTypeName, provTypeTextBox.Text);
            // The parsed value is stored, not the raw text, so "0100" is saved as "100".
            curConfig.TestParams.Add(ParamGammaWarningDeltaName, deltaValue.ToString());

            // The status label shows Saved before the node receives the new configuration.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            selNode.LoadTestData(curConfig);
        }

        /// <summary>
        /// Событие клика по кнопке Проверить
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetCurrentParamsButtonClick(object sender, EventArgs e)
        {
            uint providerType;
            // Only the provider type is checked here; the threshold is not needed to view the
            // current state.
            if (!uint.TryParse(provTypeTextBox.Text, out providerType) || providerType < 1)
            {
                MessageBox.Show(string.Format(Resources.WrongParamDeltaValue, uint.MaxValue), Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // Queries the provider using the current text of the boxes, so unsaved values can
                // be tried out.
                var gammaState = GetNortaVioviderStatus(provNameTextBox.Text, providerType);
                // Shows the byte count and the estimated keys left, using integer division by 108;
                // for example, 5000 bytes shows 46 keys.
                MessageBox.Show(this, $"Число оставшихся байт гаммы криптопровайдера [{gammaState}], \n" +
                                    $"Оценочное число оставшихся ключей [{gammaState / MaxGammaConsumptionPerKey}].", "Статус криптопровайдера", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception exception)
            {
                // Shows the whole exception text, including its type and stack trace, not only the
                // message.
                MessageBox.Show(this, "Произошла ошибка [" + exception + "].", "Статус криптопровайдера", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Событие изменения поля Имя криптопровайдера
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EnrollIdTextBoxTextChanged(object sender, EventArgs e)
        {
            // Editing the name marks the parameters as changed; the threshold box has no such
            // handler.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Событие изменения поля Тип криптопровайдера
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProvTypeTextBoxTextChanged(object sender, EventArgs e)
        {
            // Editing the type marks the parameters as changed in the same way.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }
        #endregion

        /// <summary>
        /// These controls are assigned only in InitializeComponent, so they are null in an instance
        /// built by the configuration constructor.
        /// </summary>
        private System.Windows.Forms.Label provNameLabel;
        private System.Windows.Forms.TextBox provNameTextBox;
        private System.Windows.Forms.Label provTypeLabel;
        private System.Windows.Forms.TextBox provTypeTextBox;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label testDescriptionLabel;
        private System.Windows.Forms.TextBox testDescriptionTextBox;
        private System.Windows.Forms.Label testTypeLabel;
        private System.Windows.Forms.TextBox decorationBytesTextBox;
        private System.Windows.Forms.TextBox gammaDeltaWarningTextBox;
        private System.Windows.Forms.Label warningLabel;
        private System.Windows.Forms.Button GetCurrentParamsButton;
    }
}
