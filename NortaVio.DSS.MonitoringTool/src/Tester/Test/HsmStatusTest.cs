/*
 * Checks an HSM's gamma reserve and free space, and also serves as the settings editor for that
 * check. The constructor that takes a configuration reads and validates the parameters for a run.
 * Test then finds the auditor certificate by thumbprint and passes it to GetHsmInfo, which posts a
 * SOAP request to the HSM admin endpoint and parses the reply. Test compares the parsed values
 * with the thresholds and adds a warning to ExceptionList for each shortfall. The parameterless
 * constructor builds only the form: LoadData fills it from the node's configuration, and
 * SaveButtonClick validates the input and writes it back. The gamma threshold is stored in gamma
 * units (keys times MaxGammaConsumptionPerKey) but shown and edited as a key count.
 */
using System;
using System.Text;
using System.Web;
using System.Xml.XPath;
using System.Xml.Xsl;
using NortaVio.DSS.Common;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Diagnostics;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using System.ServiceModel;
using System.Web.Hosting;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Net;
using System.IO;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    /// <summary>
    /// Проверка состояния HSM
    /// </summary>
    internal class HsmStatusTest : TestBase
    {
        /// <summary>
        /// Адрес подключения к HSM
        /// </summary>
        private const string ParamHsmAddress = "Hsm";

        /// <summary>
        /// Отпечаток сертификата аудитора
        /// </summary>
        private const string ParamThumbprintName = "Thumbprint";

        /// <summary>
        /// Configuration key for the gamma warning threshold, stored in gamma units rather than
        /// keys, for example 100 keys are stored as 10800.
        /// </summary>
        private const string ParamGammaWarningDeltaName = "WarningGammaDelta";

        /// <summary>
        /// Configuration key for the free-space warning threshold, compared with HsmInfo.FreeSpace;
        /// the form labels it in Мбайт.
        /// </summary>
        private const string ParamFreeSpaceDeltaName = "FreeSpaceDelta";

        /// <summary>
        /// Максимальный размер гаммы, который может потребовать один ключ
        /// </summary>
        private const int MaxGammaConsumptionPerKey = 108;
        /// <summary>
        /// Название теста
        /// </summary>
        private readonly string displayName = "Тест состояния HSM";

        /// <summary>
        /// Описание теста
        /// </summary>
        private readonly string friendlyDescription = Properties.Resources.HsmStatusTestDescription;

        /// <summary>
        /// Адрес подключения к HSM
        /// </summary>
        private readonly string hsmAddress = string.Empty;

        /// <summary>
        /// Thumbprint used by Test to look up the client certificate in the LocalMachine My store.
        /// </summary>
        private readonly string certificateThumbprint = string.Empty;

        /// <summary>
        /// Gamma threshold in gamma units; the constructor guarantees it is at least 1.
        /// </summary>
        private readonly long gammaWarningDelta;
        /// <summary>
        /// Free-space threshold; the constructor guarantees it is at least 1.
        /// </summary>
        private readonly long freeSpaceDelta;

        private Label hsmAddressLabel;

        private TextBox hsmAddressTextBox;

        private Label warningLabel;

        /// <summary>
        /// Holds a key count, not gamma units; LoadData divides and SaveButtonClick multiplies by
        /// MaxGammaConsumptionPerKey.
        /// </summary>
        private TextBox gammaDeltaWarningTextBox;

        private Button saveButton;

        private Label statusLabel;

        private Label testDescriptionLabel;

        private TextBox testDescriptionTextBox;

        private Label testTypeLabel;

        private Label thumbprintLabel;

        private TextBox thumbprintTextBox;

        /// <summary>
        /// Disabled box used only to show the unit "ключей" next to the gamma field.
        /// </summary>
        private TextBox decorationBytesTextBox;

        private TextBox freeSpaceTextBoxHint;

        private TextBox freeSpaceDeltaTextBox;

        private Label FreeSpaceWarninglabel;

        private Button selectCertButton;

        /// <summary>
        /// Конструктор экземпляра
        /// </summary>
        /// <param name="configSettings">Параметры контейнера теста</param>
        /// <param name="testConfiguration">Параметры теста</param>
        public HsmStatusTest(
            TestContainerConfiguration configSettings,
            TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
            // Any read or validation failure is rethrown as one Exception built from the
            // TestParamsError text and the original message; the original exception is not
            // attached as an inner exception.
            try
            {
                GetStringValueFromConfig(testConfiguration, ParamHsmAddress, out hsmAddress);
                GetStringValueFromConfig(testConfiguration, ParamThumbprintName, out certificateThumbprint);

                string gammaDelta;
                GetStringValueFromConfig(testConfiguration, ParamGammaWarningDeltaName, out gammaDelta);
                // Rejects empty, non-numeric and overflowing text through TryParse, and also
                // rejects zero and negative values.
                if (!long.TryParse(gammaDelta, out gammaWarningDelta) || gammaWarningDelta < 1)
                {
                    throw new ArgumentException(string.Format(global::NortaVio.DSS.MonitoringTool.Properties.Resources.ParamIsNotValidIntError, ParamGammaWarningDeltaName));
                }

                string freeSpaceDeltaStr;
                GetStringValueFromConfig(testConfiguration, ParamFreeSpaceDeltaName, out freeSpaceDeltaStr);
                if (!long.TryParse(freeSpaceDeltaStr, out freeSpaceDelta) || freeSpaceDelta < 1)
                {
                    throw new ArgumentException(string.Format(global::NortaVio.DSS.MonitoringTool.Properties.Resources.ParamIsNotValidIntError, ParamFreeSpaceDeltaName));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(global::NortaVio.DSS.MonitoringTool.Properties.Resources.TestParamsError, ex.Message));
            }
        }


        /// <summary>
        /// Used for the settings editor: it only builds the controls, so the address and thumbprint
        /// stay empty and both thresholds stay 0.
        /// </summary>
        public HsmStatusTest()
        {
            InitializeComponent();
        }

        /// <inheritdoc/>
        public override LicenceTestType GetLicence()
        {
            // The test is licensed for either product type through combined flags.
            return LicenceTestType.Dss | LicenceTestType.CaCa;
        }

        /// <inheritdoc/>
        public override TestSetType GetTestSet()
        {
            return TestSetType.General;
        }

        /// <inheritdoc/>
        public override bool MinModeSupported()
        {
            return true;
        }

        /// <inheritdoc/>
        public override string GetTestDisplayName()
        {
            return this.displayName;
        }

        /// <inheritdoc/>
        public override void Init()
        {
        }

        /// <inheritdoc/>
        public override void Test()
        {
            try
            {
                X509Certificate2 cert;
                // The machine-wide personal store is used; OpenExistingOnly keeps Open from
                // creating the store if it does not exist.
                using (X509Store storeMy = new X509Store(StoreName.My, StoreLocation.LocalMachine))
                {
                    storeMy.Open(OpenFlags.OpenExistingOnly);
                    // validOnly is false, so expired or untrusted certificates with this
                    // thumbprint still match.
                    X509Certificate2Collection certs = storeMy.Certificates.Find(X509FindType.FindByThumbprint, certificateThumbprint, validOnly: false);
                    if (certs.Count == 0)
                        throw new Exception(string.Format(global::NortaVio.DSS.MonitoringTool.Properties.Resources.HsmAuditorCertificateMissingError, certificateThumbprint));

                    // If several certificates match, the first one is used.
                    cert = certs[0];
                }

                var info = GetHsmInfo(cert);

                bool fullCompleted = true;

                // Example: with a threshold of 10800 and AvailableGamma 5000, a warning is added
                // whose message shows 10800 / 108 = 100 keys, which is the configured key count.
                if (info.AvailableGamma < gammaWarningDelta)
                {
                    ExceptionList.Add(new Exception(string.Format(global::NortaVio.DSS.MonitoringTool.Properties.Resources.HsmGammaIsLessThanExpected, hsmAddress, (int)(gammaWarningDelta / MaxGammaConsumptionPerKey))));
                    fullCompleted = false;
                }

                // Fewer than 108 units cannot cover one more key; this warning can be added
                // together with the threshold warning above.
                if (info.AvailableGamma < MaxGammaConsumptionPerKey)
                {
                    ExceptionList.Add(new Exception(string.Format(global::NortaVio.DSS.MonitoringTool.Properties.Resources.HsmGammaEnded, hsmAddress)));
                    fullCompleted = false;
                }

                // Both operands use the unit produced by GetHsmInfo, which is the reply's
                // AvailableSpace divided by 1024.
                if (info.FreeSpace < freeSpaceDelta)
                {
                    ExceptionList.Add(new Exception(string.Format(global::NortaVio.DSS.MonitoringTool.Properties.Resources.HsmFreeSpaceEnding, hsmAddress, freeSpaceDelta)));
                    fullCompleted = false;
                }

                // Completed is true only when none of the three checks added a warning; if an
                // exception occurs earlier, this line is not reached.
                Result.Completed = fullCompleted;
            }
            catch (Exception ex)
            {
                // Missing certificates, network errors, HTTP error statuses and reply parsing
                // failures all end up here as one entry containing the full exception text.
                ExceptionList.Add(new Exception(string.Format(global::NortaVio.DSS.MonitoringTool.Properties.Resources.HsmStatusLogError, ex)));
            }
            finally
            {
                // The callback is process-wide, so clearing it in finally leaves no custom
                // server-certificate validation behind, whether the test succeeded or failed.
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }

        /// <summary>
        /// Values parsed from the HSM system-info reply.
        /// </summary>
        private struct HsmInfo
        {
            /// <summary>
            /// The reply's AvailableSpace after integer division by 1024.
            /// </summary>
            public long FreeSpace;
            public long AvailableGamma;
        }

        private HsmInfo GetHsmInfo(X509Certificate2 cert)
        {
            var request = (HttpWebRequest)(WebRequest.Create(this.hsmAddress.TrimEnd('/') + "/soap/admin"));
            // With Proxy set to null the request goes directly to the HSM and ignores any system
            // proxy.
            request.Proxy = null;
            request.Method = "POST";
            request.ContentType = "text/xml";
            // The auditor certificate is offered as the TLS client certificate.
            request.ClientCertificates.Add(cert);
            request.Headers.Add("SOAPAction", "urn:admin/GetSysInfo");

            var getGammaRequestBytes = Encoding.UTF8.GetBytes(global::NortaVio.DSS.MonitoringTool.Properties.Resources.HsmPostGetGamma);
            Stream stream = request.GetRequestStream();
            stream.Write(getGammaRequestBytes, 0, getGammaRequestBytes.Length);
            // The request body must be complete and its stream closed before GetResponse sends the
            // request.
            stream.Close();

            string reply;
            long gamma, space;
            // For non-success HTTP statuses GetResponse throws a WebException, which Test's catch
            // reports.
            using (var httpResponse = (HttpWebResponse)request.GetResponse())
            {
                using (var reader = httpResponse.GetResponseStream())
                {
                    reply = new StreamReader(reader).ReadToEnd();
                    // long.Parse throws if the text between the tags is not an integer, and Test's
                    // catch then reports the failure.
                    gamma = long.Parse(MonitoringHelper.GetSubstringByString("<AvailableGamma>", "</AvailableGamma>", reply));
                    // Integer division, for example 2097152 / 1024 = 2048 and 1500 / 1024 = 1.
                    space = long.Parse(MonitoringHelper.GetSubstringByString("<AvailableSpace>", "</AvailableSpace>", reply)) / 1024;

                    return new HsmInfo() { FreeSpace = space, AvailableGamma = gamma };
                }
            }
        }

        /// <inheritdoc/>
        public override void LoadData()
        {
            testDescriptionTextBox.Text = friendlyDescription;

            // Settings are read from the tree node that owns this view, not from the fields set by
            // the configuration constructor.
            TestConfiguration testConfig = ((ITestNode)ParentFormView.ScopeNode).GetTestData();
            if (testConfig.TestParams.Count != 0)
            {
                if (TryGetIntValueFromConfig(testConfig, ParamGammaWarningDeltaName, out var delta))
                {
                    // Converts gamma units back to keys with integer division, for example 10800
                    // gives 100 and 10850 also gives 100.
                    gammaDeltaWarningTextBox.Text = (delta / MaxGammaConsumptionPerKey).ToString();
                }

                if (TryGetStringValueFromConfig(testConfig, ParamFreeSpaceDeltaName, out var freeSpaceDeltaText))
                {
                    freeSpaceDeltaTextBox.Text = freeSpaceDeltaText;
                }

                if (TryGetStringValueFromConfig(testConfig, ParamHsmAddress, out var address))
                {
                    hsmAddressTextBox.Text = address;
                }

                if (TryGetStringValueFromConfig(testConfig, ParamThumbprintName, out var thumbprint))
                {
                    thumbprintTextBox.Text = thumbprint;
                }

                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                // With no saved parameters only the address box is cleared; the other boxes keep
                // their current text.
                hsmAddressTextBox.Text = string.Empty;
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }

        /// <summary>
        /// Creates and lays out the form controls. Only the address and thumbprint boxes are wired
        /// to mark the parameters as Changed, and the two buttons are wired to SaveButtonClick and
        /// SelectCertButtonClick.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.hsmAddressLabel = new System.Windows.Forms.Label();
            this.hsmAddressTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.warningLabel = new System.Windows.Forms.Label();
            this.gammaDeltaWarningTextBox = new System.Windows.Forms.TextBox();
            this.thumbprintTextBox = new System.Windows.Forms.TextBox();
            this.thumbprintLabel = new System.Windows.Forms.Label();
            this.decorationBytesTextBox = new System.Windows.Forms.TextBox();
            this.freeSpaceTextBoxHint = new System.Windows.Forms.TextBox();
            this.freeSpaceDeltaTextBox = new System.Windows.Forms.TextBox();
            this.FreeSpaceWarninglabel = new System.Windows.Forms.Label();
            this.selectCertButton = new System.Windows.Forms.Button();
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
            this.saveButton.Location = new System.Drawing.Point(431, 271);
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
            // hsmAddressLabel
            // 
            this.hsmAddressLabel.AutoSize = true;
            this.hsmAddressLabel.Location = new System.Drawing.Point(17, 152);
            this.hsmAddressLabel.Name = "hsmAddressLabel";
            this.hsmAddressLabel.Size = new System.Drawing.Size(65, 13);
            this.hsmAddressLabel.TabIndex = 10;
            this.hsmAddressLabel.Text = "Адреc HSM";
            // 
            // hsmAddressTextBox
            // 
            this.hsmAddressTextBox.Location = new System.Drawing.Point(171, 149);
            this.hsmAddressTextBox.Name = "hsmAddressTextBox";
            this.hsmAddressTextBox.Size = new System.Drawing.Size(335, 20);
            this.hsmAddressTextBox.TabIndex = 11;
            this.hsmAddressTextBox.TextChanged += new System.EventHandler(this.HsmPathTextBoxTextChanged);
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
            // warningLabel
            // 
            this.warningLabel.Location = new System.Drawing.Point(17, 205);
            this.warningLabel.Name = "warningLabel";
            this.warningLabel.Size = new System.Drawing.Size(148, 29);
            this.warningLabel.TabIndex = 15;
            this.warningLabel.Text = "Предупреждать об истечении гаммы за";
            // 
            // gammaDeltaWarningTextBox
            // 
            this.gammaDeltaWarningTextBox.Location = new System.Drawing.Point(171, 205);
            this.gammaDeltaWarningTextBox.Name = "gammaDeltaWarningTextBox";
            this.gammaDeltaWarningTextBox.Size = new System.Drawing.Size(286, 20);
            this.gammaDeltaWarningTextBox.TabIndex = 16;
            // 
            // thumbprintTextBox
            // 
            this.thumbprintTextBox.Location = new System.Drawing.Point(171, 175);
            this.thumbprintTextBox.Name = "thumbprintTextBox";
            this.thumbprintTextBox.ReadOnly = true;
            this.thumbprintTextBox.Size = new System.Drawing.Size(262, 20);
            this.thumbprintTextBox.TabIndex = 17;
            this.thumbprintTextBox.TextChanged += new System.EventHandler(this.ThumbprintTextBoxTextChanged);
            // 
            // thumbprintLabel
            // 
            this.thumbprintLabel.Location = new System.Drawing.Point(17, 175);
            this.thumbprintLabel.Name = "thumbprintLabel";
            this.thumbprintLabel.Size = new System.Drawing.Size(129, 30);
            this.thumbprintLabel.TabIndex = 18;
            this.thumbprintLabel.Text = "Отпечаток сертификата аудитора HSM";
            // 
            // decorationBytesTextBox
            // 
            this.decorationBytesTextBox.Enabled = false;
            this.decorationBytesTextBox.Location = new System.Drawing.Point(456, 205);
            this.decorationBytesTextBox.Name = "decorationBytesTextBox";
            this.decorationBytesTextBox.Size = new System.Drawing.Size(50, 20);
            this.decorationBytesTextBox.TabIndex = 19;
            this.decorationBytesTextBox.Text = "ключей";
            this.decorationBytesTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // freeSpaceTextBoxHint
            // 
            this.freeSpaceTextBoxHint.Enabled = false;
            this.freeSpaceTextBoxHint.Location = new System.Drawing.Point(456, 245);
            this.freeSpaceTextBoxHint.Name = "freeSpaceTextBoxHint";
            this.freeSpaceTextBoxHint.Size = new System.Drawing.Size(50, 20);
            this.freeSpaceTextBoxHint.TabIndex = 22;
            this.freeSpaceTextBoxHint.Text = "Мбайт";
            this.freeSpaceTextBoxHint.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // freeSpaceDeltaTextBox
            // 
            this.freeSpaceDeltaTextBox.Location = new System.Drawing.Point(171, 245);
            this.freeSpaceDeltaTextBox.Name = "freeSpaceDeltaTextBox";
            this.freeSpaceDeltaTextBox.Size = new System.Drawing.Size(286, 20);
            this.freeSpaceDeltaTextBox.TabIndex = 21;
            // 
            // FreeSpaceWarninglabel
            // 
            this.FreeSpaceWarninglabel.Location = new System.Drawing.Point(17, 234);
            this.FreeSpaceWarninglabel.Name = "FreeSpaceWarninglabel";
            this.FreeSpaceWarninglabel.Size = new System.Drawing.Size(148, 41);
            this.FreeSpaceWarninglabel.TabIndex = 20;
            this.FreeSpaceWarninglabel.Text = "Предупреждать о заканчивающемся месте на диске за";
            // 
            // selectCertButton
            // 
            this.selectCertButton.Location = new System.Drawing.Point(439, 173);
            this.selectCertButton.Name = "selectCertButton";
            this.selectCertButton.Size = new System.Drawing.Size(67, 23);
            this.selectCertButton.TabIndex = 25;
            this.selectCertButton.Text = "Выбор...";
            this.selectCertButton.UseVisualStyleBackColor = true;
            this.selectCertButton.Click += new System.EventHandler(this.SelectCertButtonClick);
            // 
            // HsmStatusTest
            // 
            this.Controls.Add(this.selectCertButton);
            this.Controls.Add(this.freeSpaceTextBoxHint);
            this.Controls.Add(this.freeSpaceDeltaTextBox);
            this.Controls.Add(this.FreeSpaceWarninglabel);
            this.Controls.Add(this.decorationBytesTextBox);
            this.Controls.Add(this.thumbprintLabel);
            this.Controls.Add(this.thumbprintTextBox);
            this.Controls.Add(this.gammaDeltaWarningTextBox);
            this.Controls.Add(this.warningLabel);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.hsmAddressTextBox);
            this.Controls.Add(this.hsmAddressLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "HsmStatusTest";
            this.Size = new System.Drawing.Size(560, 340);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Validates in order (address, gamma key count, free space); the first failure shows an
        /// error box and returns without saving anything.
        /// </summary>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            // Only absolute http or https URIs are accepted; relative paths and other schemes are
            // rejected.
            if (!Uri.TryCreate(hsmAddressTextBox.Text, UriKind.Absolute, out var urlAddress) ||
                (urlAddress.Scheme != Uri.UriSchemeHttp && urlAddress.Scheme != Uri.UriSchemeHttps))
            {
                System.Windows.Forms.MessageBox.Show(global::NortaVio.DSS.MonitoringTool.Properties.Resources.WrongServiceAddress, global::NortaVio.DSS.MonitoringTool.Properties.Resources.ErrorMessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }

            if (!long.TryParse(gammaDeltaWarningTextBox.Text, out var gammaWarning) || gammaWarning < 1)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(global::NortaVio.DSS.MonitoringTool.Properties.Resources.WrongParamDeltaValue, long.MaxValue), global::NortaVio.DSS.MonitoringTool.Properties.Resources.ErrorMessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }

            
            if (!long.TryParse(freeSpaceDeltaTextBox.Text, out var freeSpaceWarning) || freeSpaceWarning < 1)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(global::NortaVio.DSS.MonitoringTool.Properties.Resources.WrongParamDeltaValue, long.MaxValue), global::NortaVio.DSS.MonitoringTool.Properties.Resources.ErrorMessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }

            ITestNode view = (ITestNode)ParentFormView.ScopeNode;

            TestConfiguration configData = new TestConfiguration();
            configData.TestName = view.GetName();
            configData.TestType = GetConfigurationTypeName();
            // The key count is converted to gamma units before storing, for example 100 becomes
            // "10800".
            configData.TestParams.Add(ParamGammaWarningDeltaName, (gammaWarning * MaxGammaConsumptionPerKey).ToString());
            // The raw text is stored as typed; it has already been checked to parse as a value of
            // at least 1.
            configData.TestParams.Add(ParamFreeSpaceDeltaName, freeSpaceDeltaTextBox.Text);
            configData.TestParams.Add(ParamHsmAddress, hsmAddressTextBox.Text.Trim());
            if (!configData.TestParams[ParamHsmAddress].EndsWith("/"))
            {
                configData.TestParams[ParamHsmAddress] += '/';
            }
            configData.TestParams.Add(ParamThumbprintName, thumbprintTextBox.Text);

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            // The status is set to Saved before the new configuration is handed to the node.
            view.LoadTestData(configData);
        }


        private void HsmPathTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void ThumbprintTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void WarningPeriodTestBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }


        private void TimeScaleComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void HsmVersionComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Shows the system certificate picker for the LocalMachine My store, with this control's
        /// handle as the dialog owner. If nothing is chosen, the current thumbprint is kept.
        /// Setting the text raises ThumbprintTextBoxTextChanged, which marks the parameters as
        /// Changed.
        /// </summary>
        private void SelectCertButtonClick(object sender, EventArgs e)
        {
            using (X509Store storeMy = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                storeMy.Open(OpenFlags.OpenExistingOnly);

                X509Certificate2Collection certs = X509Certificate2UI.SelectFromCollection(storeMy.Certificates, "Выбор сертификата", "", X509SelectionFlag.SingleSelection, Handle);
                if (certs.Count == 0)
                    return;

                thumbprintTextBox.Text = certs[0].Thumbprint;
            }
        }
    }
}
