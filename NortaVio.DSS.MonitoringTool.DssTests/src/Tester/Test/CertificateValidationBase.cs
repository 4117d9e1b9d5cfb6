/*
 * Provides the shared base for certificate-expiry tests: it turns stored test parameters into
 * check flags and a warning period, and it supplies the settings page that edits those parameters.
 * When a test runs, the configuration constructor parses a delta (1–1000) and a time scale into
 * WarningDelta, and reads per-certificate flags for the validity-period, private-key-period and
 * revocation checks. ValidateServerTlsCertificate finds the IIS site named in the registry and
 * calls ValidateCertificateForBinding for each https binding. Failures are collected in
 * ExceptionList, and a WarningException marks a near-expiry certificate without failing the run.
 * On the editing side, LoadData fills the controls from the node's saved TestConfiguration, and
 * SaveButtonClick writes them back under the same keys.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.SignatureServer.Managers.Configuration;
using Microsoft.Web.Administration;
using Binding = Microsoft.Web.Administration.Binding;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    [System.ComponentModel.TypeDescriptionProvider(
        typeof(TestBase.AbstractControlDescriptionProvider<CertificateValidationBase, UserControl>))]
    internal abstract class CertificateValidationBase : TestBase
    {
        //Время, которое проверяемый срок истечения должен превосходить.
        protected TimeSpan WarningDelta
        {
            // Converts WarningDeltaIntValue into a duration using CurrentScale; months count as 30
            // days and years as 365 days. For example, delta 3 with Months gives 90 days, and
            // delta 2 with Years gives 730 days.
            get
            {
                // Hours uses the (hours, minutes, seconds) constructor, while the other scales use
                // the (days, hours, minutes, seconds) overload.
                if (CurrentScale == TimeScale.Hours)
                    return new TimeSpan(WarningDeltaIntValue, 0, 0);
                if (CurrentScale == TimeScale.Days)
                    return new TimeSpan(WarningDeltaIntValue, 0, 0, 0);
                // The largest delta (1000) with Years gives 365000 days, which TimeSpan holds
                // without overflow.
                if (CurrentScale == TimeScale.Months)
                    return new TimeSpan(WarningDeltaIntValue*30, 0, 0, 0);
                if (CurrentScale == TimeScale.Years)
                    return new TimeSpan(WarningDeltaIntValue*365, 0, 0, 0);
                // Reached when CurrentScale matches none of the four known scales, including when
                // it is null.
                throw new ArgumentNullException("CurrentScale");
            }
        }

        //Различные имена секций конфигурации
        private const string DeltaParamStringName = "delta";
        /// <summary>
        /// These key names are shared by the configuration constructor, LoadData and
        /// SaveButtonClick, so renaming any of them breaks reading of previously saved tests.
        /// </summary>
        private const string ScaleParamStringName = "scale";
        private const string TlsOptionChecked = "tlsCert";
        private const string ServiceCertOptionChecked = "serviceCert";
        private const string Specific1CertChecked = "specific_1";
        private const string Specific2CertChecked = "specific_2";
        private const string TlsSkChecked = "tls_sk_period";
        private const string ServiceSkChecked = "service_sk_period";
        private const string Specific1SkChecked = "specific_sk_period_1";
        private const string Specific2SkChecked = "specific_sk_period_2";
        private const string TlsRevocationChecked = "tls_revocation_period";
        private const string ServiceRevocationChecked = "service_revocation_period";
        private const string Specific1RevocationChecked = "specific_revocation_1";
        private const string Specific2RevocationChecked = "specific_revocation_2";
        //Максимальное значение дельты.
        private const int MaximumDeltaValue = 1000;
        //Единица измерения дельты.
        protected TimeScale CurrentScale = TimeScale.Days;

        //Проверять ли сервисный сертификат.
        protected bool TestServiceCertificate;
        //Проверять ли закрытый ключ сервисного сертификата.
        protected bool TestServiceCertificateSkPeriod;
        //Проверять ли статус отзыва сервисного сертификата.
        protected bool TestServiceCertificateRevocation;
        //Проверять ли заданный в параметрах сертификат.
        protected bool TestSpecificCertificate1;
        //Проверять ли закрытый ключ заданного в параметрах сертификат.
        protected bool TestSpecificCertificate1Sk;
        //Проверять ли статус отзыва заданного в параметрах сертификат.
        protected bool TestSpecificCertificateRevocation1;
        //Проверять ли заданный в параметрах сертификат (2).
        protected bool TestSpecificCertificate2;
        //Проверять ли закрытый ключ заданного в параметрах сертификат (2).
        protected bool TestSpecificCertificate2Sk;
        //Проверять ли статус отзыва заданного в параметрах сертификат (2).
        protected bool TestSpecificCertificateRevocation2;
        //Проверять ли TLS сертификат.
        protected bool TestTlsCertificate;
        //Проверять ли закрытый ключ TLS сертификата.
        protected bool TestTlsCertificateSkPeriod;
        //Проверять ли статус отзыва TLS сертификата.
        protected bool TestTlsRevocation;
        //Значение дельты.
        protected int WarningDeltaIntValue;

        /// <summary>
        /// Controls created by InitializeComponent. They exist only on instances built with the
        /// parameterless constructor.
        /// </summary>
        private Button saveButton;
        private CheckBox serviceCertificateCheckBox;
        private GroupBox serviceCertificateGroupBox;
        private CheckBox servicePrivateKeyVerificationCheckBox;
        private CheckBox specificCertificateCheckBox1;
        private CheckBox specificCertificateCheckBox2;
        private GroupBox specificCertificateGroupBox1;
        private GroupBox specificCertificateGroupBox2;
        private CheckBox specificPrivateKeyVerificationCheckBox1;
        private CheckBox specificPrivateKeyVerificationCheckBox2;
        private Label statusLabel;
        private Label testDescriptionLabel;
        private TextBox testDescriptionTextBox;
        private Label testTypeLabel;
        private ComboBox timeScaleComboBox;
        private CheckBox tlsCertificateCheckBox;
        private GroupBox tlsCertificateGroupBox;
        private CheckBox tlsPrivateKeyVerificationCheckBox;
        private Label warningPeriodLabel;
        private TextBox warningPeriodTestBox;
        private CheckBox tlsRevocationCheckBox;
        private CheckBox serviceRevocationCheckBox;
        private CheckBox specifiсRevocationCheckBox2;
        private CheckBox specifiсRevocationCheckBox1;

        /// <summary>
        /// Конструктор. Инициализация.
        /// </summary>
        /// <param name="configSettings">Конфигурация.</param>
        /// <param name="testConfiguration">Конфигурация теста.</param>
        protected CertificateValidationBase(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
            // Any parse failure below is rethrown as a plain Exception that carries only the inner
            // message, formatted with Resources.TestParamsError.
            try
            {
                //Parse delta value.
                string deltaString;
                GetStringValueFromConfig(testConfiguration, DeltaParamStringName, out deltaString);
                // The delta must parse as an integer in the range 1 to MaximumDeltaValue; for
                // example, "0", "1001" or "abc" are all rejected. SaveButtonClick applies the same
                // bounds, so a value saved through the form passes here.
                if (!Int32.TryParse(deltaString, out WarningDeltaIntValue) || WarningDeltaIntValue > MaximumDeltaValue || WarningDeltaIntValue < 1)
                {
                    throw new ArgumentException(string.Format(Resources.ParamIsNotValidIntError, DeltaParamStringName));
                }

                // Parse timescale type.
                string timescaleTypeString;
                GetStringValueFromConfig(testConfiguration, ScaleParamStringName, out timescaleTypeString);
                // The scale text is the one SaveButtonClick stored from the combo box item's
                // ToString.
                CurrentScale = TimeScale.GetTypeByName(timescaleTypeString);

                //Получаем признак проверки TLS сертификата.
                GetBoolValueFromConfig(testConfiguration, TlsOptionChecked, out TestTlsCertificate);
                //Получаем признак проверки сервисного сертификата.
                GetBoolValueFromConfig(testConfiguration, ServiceCertOptionChecked, out TestServiceCertificate);
                //Получаем признак проверки первого специфического сертификата.
                GetBoolValueFromConfig(testConfiguration, Specific1CertChecked, out TestSpecificCertificate1);
                //Получаем признак проверки второго специфического сертификата.
                GetBoolValueFromConfig(testConfiguration, Specific2CertChecked, out TestSpecificCertificate2);
                //Получаем признак проверки закрытого ключа TLS сертификата.
                GetBoolValueFromConfig(testConfiguration, TlsSkChecked, out TestTlsCertificateSkPeriod);
                //Получаем признак проверки закрытого ключа сервисного сертификата.
                GetBoolValueFromConfig(testConfiguration, ServiceSkChecked, out TestServiceCertificateSkPeriod);
                //Получаем признак проверки закрытого ключа первого специфического сертификата.
                GetBoolValueFromConfig(testConfiguration, Specific1SkChecked, out TestSpecificCertificate1Sk);
                //Получаем признак проверки закрытого ключа второго специфического сертификата.
                GetBoolValueFromConfig(testConfiguration, Specific2SkChecked, out TestSpecificCertificate2Sk);
                //Получаем признак проверки статуса отзыва TLS сертификата.
                TryGetBoolValueFromConfig(testConfiguration, TlsRevocationChecked, out TestTlsRevocation, true);
                //Получаем признак проверки статуса отзыва сервисного сертификата.
                TryGetBoolValueFromConfig(testConfiguration, ServiceRevocationChecked, out TestServiceCertificateRevocation, true);
                //Получаем признак проверки статуса отзыва первого специфического сертификата.
                TryGetBoolValueFromConfig(testConfiguration, Specific1RevocationChecked, out TestSpecificCertificateRevocation1, true);
                //Получаем признак проверки статуса отзыва второго специфического сертификата.
                TryGetBoolValueFromConfig(testConfiguration, Specific2RevocationChecked, out TestSpecificCertificateRevocation2, true);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(Resources.TestParamsError, ex.Message));
            }
        }

        /// <summary>
        /// Конструктор для десериализации.
        /// </summary>
        protected CertificateValidationBase()
        {
            // Only this constructor builds the controls, so LoadData and the event handlers need
            // an instance created this way.
            InitializeComponent();
        }

        #region Члены ITest

        /// <summary>
        /// Получить отображаемое описание
        /// </summary>
        /// <returns>Строка с описанием</returns>
        public virtual string GetFriendlyDescription()
        {
            // An empty default; derived tests override it to fill the read-only description box in
            // LoadData.
            return string.Empty;
        }

        /// <summary>
        /// Загрузить данные
        /// </summary>
        public override void LoadData()
        {
            // The combo box is filled here, not in the designer, and Days is preselected for tests
            // with no saved parameters.
            timeScaleComboBox.Items.Add(TimeScale.Hours);
            timeScaleComboBox.Items.Add(TimeScale.Days);
            timeScaleComboBox.Items.Add(TimeScale.Months);
            timeScaleComboBox.Items.Add(TimeScale.Years);
            timeScaleComboBox.SelectedItem = TimeScale.Days;
            // Reads the parameters currently held by the tree node that owns this page.
            var config = ((ITestNode) ParentFormView.ScopeNode).GetTestData();
            testDescriptionTextBox.Text = GetFriendlyDescription();
            // An empty TestParams collection means the test has never been saved.
            if (config.TestParams.Count != 0)
            {
            	//Загружаем значение дельты.
                string delta;
                // The delta is shown as the raw stored text, without range checking; the range is
                // checked only on save and when the test runs.
                TryGetStringValueFromConfig(config, DeltaParamStringName, out delta, string.Empty);
                warningPeriodTestBox.Text = delta;
                //Загружаем значение тестируемого периода.
                string temp;
                // Unlike the other keys, the scale key is read with GetStringValueFromConfig
                // instead of the Try variant.
                GetStringValueFromConfig(config, ScaleParamStringName, out temp);
                timeScaleComboBox.SelectedItem = TimeScale.GetTypeByName(temp);
                //Загружаем проверядь ли период действия закрытого ключа TLS-сертификата.
                bool bSkTls;
                // Each private-key and revocation box is set before its parent certificate box.
                // The parent's handler then runs and clears both boxes if the parent is unchecked.
                TryGetBoolValueFromConfig(config, TlsSkChecked, out bSkTls, false);
                tlsPrivateKeyVerificationCheckBox.Checked = bSkTls;
                //Загружаем проверяется ли период действия закрытого ключа сервисного сертификата.
                bool bSkService;
                TryGetBoolValueFromConfig(config, ServiceSkChecked, out bSkService, false);
                servicePrivateKeyVerificationCheckBox.Checked = bSkService;
                //Загружаем проверяется ли период действия закрытого ключа первого специфического сертификата.
                bool bSkSpecific1;
                TryGetBoolValueFromConfig(config, Specific1SkChecked, out bSkSpecific1, false);
                specificPrivateKeyVerificationCheckBox1.Checked = bSkSpecific1;
                //Загружаем проверяется ли период действия закрытого ключа второго специфического сертификата.
                bool bSkSpecific2;
                TryGetBoolValueFromConfig(config, Specific2SkChecked, out bSkSpecific2, false);
                specificPrivateKeyVerificationCheckBox2.Checked = bSkSpecific2;
                //Загружаем проверяется ли статус отзыва TLS-сертификата.
                bool bSkTlsRev;
                // Revocation boxes fall back to true, matching the defaults in the configuration
                // constructor.
                TryGetBoolValueFromConfig(config, TlsRevocationChecked, out bSkTlsRev, true);
                tlsRevocationCheckBox.Checked = bSkTlsRev;
                //Загружаем проверяется ли статус отзыва сервисного сертификата.
                bool bSkServiceRev;
                TryGetBoolValueFromConfig(config, ServiceRevocationChecked, out bSkServiceRev, true);
                serviceRevocationCheckBox.Checked = bSkServiceRev;
                //Загружаем проверяется ли статус отзыва первого специфического сертификата.
                bool bSkSpecific1Rev;
                TryGetBoolValueFromConfig(config, Specific1RevocationChecked, out bSkSpecific1Rev, true);
                specifiсRevocationCheckBox1.Checked = bSkSpecific1Rev;
                //Загружаем проверяется ли статус отзыва второго специфического сертификата.
                bool bSkSpecific2Rev;
                TryGetBoolValueFromConfig(config, Specific2RevocationChecked, out bSkSpecific2Rev, true);
                specifiсRevocationCheckBox2.Checked = bSkSpecific2Rev;

				//Загружаем проверять ли TLS-сертификат.
	            bool bTls;
                TryGetBoolValueFromConfig(config, TlsOptionChecked, out bTls, false);
                tlsCertificateCheckBox.Checked = bTls;
                // The handler is called directly because CheckedChanged fires only when the value
                // actually changes. If the saved value equals the current one, the dependent boxes
                // would otherwise keep their designer state, which is disabled.
                TlsCertificateCheckBoxCheckedChanged(this, null);
				//Загружаем проверять ли сервисный сертификат.
	            bool bService;
                TryGetBoolValueFromConfig(config, ServiceCertOptionChecked, out bService, false);
                serviceCertificateCheckBox.Checked = bService;
                ServiceCertificateCheckBoxCheckedChanged(this, null);
				//Загружаем проверять ли первый специфический сертификат.
                bool bSpecific1;
                TryGetBoolValueFromConfig(config, Specific1CertChecked, out bSpecific1, false);
                specificCertificateCheckBox1.Checked = bSpecific1;
                SpecificCertificateCheckBox1CheckedChanged(this, null);
				//Загружаем проверять ли второй специфический сертификат.
                bool bSpecific2;
                TryGetBoolValueFromConfig(config, Specific2CertChecked, out bSpecific2, false);
                specificCertificateCheckBox2.Checked = bSpecific2;
                SpecificCertificateCheckBox2CheckedChanged(this, null);
                
                // Setting the checkboxes above raised handlers that mark the status as Changed, so
                // the status is set to Loaded last.
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                // Clears the delta box; this raises WarningPeriodTestBoxTextChanged, and the next
                // line then overwrites the status with NotConfigured.
                warningPeriodTestBox.Text = "";
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.NotConfigured);
            }
            // An empty caption from the derived class hides and disables the first
            // specific-certificate group. With the base implementation, both specific groups are
            // hidden.
            if (GetFirstSpecificCertificateDisplayDescription() == string.Empty)
            {
                specificCertificateGroupBox1.Enabled = false;
                specificCertificateGroupBox1.Visible = false;
            }
            else
            {
                specificCertificateGroupBox1.Text = GetFirstSpecificCertificateDisplayDescription();
            }
            if (GetSecondtSpecificCertificateDisplayDescription() == string.Empty)
            {
                specificCertificateGroupBox2.Enabled = false;
                specificCertificateGroupBox2.Visible = false;
            }
            else
            {
                specificCertificateGroupBox2.Text = GetSecondtSpecificCertificateDisplayDescription();
            }
            testTypeLabel.Text = GetTestDisplayName();
        }

        /// <summary>
        /// Получить лицензионную группу, определяющую рабочий режим
        /// </summary>
        /// <returns></returns>
        public override LicenceTestType GetLicence()
        {
            // Makes this test available in every licence mode.
            return LicenceTestType.All;
        }

        /// <summary>
        /// Вернуть индентификатор набора тестов
        /// </summary>
        /// <returns>индентификатор набора тестов</returns>
        public override TestSetType GetTestSet()
        {
            // Places derived tests in the signature-server test set.
            return TestSetType.SignatureServer;
        }

        /// <summary>
        /// Минимальный режим не поддерживается
        /// </summary>
        /// <returns></returns>
        public override bool MinModeSupported()
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Вернуть имя теста, отображаемое на форме
        /// </summary>
        /// <returns>Имя теста</returns>
        public override string GetTestDisplayName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Вернуть имя первого специфического сертификата, отображаемое на форме
        /// </summary>
        /// <returns></returns>
        public virtual string GetFirstSpecificCertificateDisplayDescription()
        {
            // Returning a non-empty string makes LoadData show the first specific-certificate
            // group with this text as its caption.
            return string.Empty;
        }

        /// <summary>
        /// Вернуть имя второго специфического сертификата, отображаемое на форме
        /// </summary>
        /// <returns></returns>
        public virtual string GetSecondtSpecificCertificateDisplayDescription()
        {
            // Same contract as the first specific certificate, applied to the second group box.
            return string.Empty;
        }

        /// <summary>
        /// Проверка сертификатов TLS соединения
        /// </summary>
        /// <returns>Результат проверки</returns>
        protected bool ValidateServerTlsCertificate()
        {
            try
            {
                // The site id comes from the container's "SiteId" parameter, or "1" when that
                // parameter is absent. It is passed to the registry manager together with the
                // "SsDisplayName" parameter.
                string siteId;
                if (
                    !ContainerSettings.ContainerParams.TryGetValue("SiteId", out siteId)
                    )
                {
                    siteId = "1";
                }
                var registryMgr = new SignServerRegManager();
                registryMgr.Init(siteId, ContainerSettings.ContainerParams.GetStringValue("SsDisplayName"), false);
                // The IIS site is matched by comparing its numeric Id, as text, with
                // registryMgr.SiteId. First throws if no site matches, and the outer catch turns
                // that into a false result.
                var globalSite =
                    new ServerManager().Sites.First(s => s.Id.ToString() == registryMgr.SiteId);
                // Stays true unless some https binding fails with a non-warning exception.
                bool overalresult = true;
                foreach (Binding binding in globalSite.Bindings)
                {
                    try
                    {
                        // Bindings that are not https are skipped silently.
                        if (binding.Protocol == "https")
                        {
                            ValidateCertificateForBinding(binding);
                        }
                    }
                    catch (WarningException ex)
                    {
                        // A warning, such as near expiry, is recorded but leaves the overall
                        // result unchanged, so the method can return true while ExceptionList
                        // holds entries.
                        ExceptionList.Add(ex);
                        continue;
                    }
                    catch (Exception ex)
                    {
                        // Any other error fails the whole check, but the loop still goes on so
                        // that every binding gets reported.
                        overalresult = false;
                        ExceptionList.Add(ex);
                        continue;
                    }
                }
                return overalresult;
            }
            catch (Exception ex)
            {
                // Errors from the registry lookup or the site search end the check at once with
                // false.
                ExceptionList.Add(ex);
                return false;
            }
        }

        /// <summary>
        /// Проверка TLS-сертификата
        /// </summary>
        /// <param name="binding">SSL-Назначение</param>
        protected void ValidateCertificateForBinding(Binding binding)
        {
            //Проверяем, что используется протокол https.
            if (binding.Protocol != "https")
            {
                // Guards direct callers; ValidateServerTlsCertificate passes only https bindings.
                throw new ArgumentException("Binding protocol is not https", "binding");
            }
            //Получаем отпечаток сертификата.
            string thumbprint = BitConverter.ToString(binding.CertificateHash).Replace("-", string.Empty);
            // The thumbprint is the binding's hash bytes as uppercase hex without separators; for
            // example, bytes 0xAB, 0x01 give "AB-01" from BitConverter, then "AB01".
            X509Certificate2 cert;
            //Пытаемся получить сертификат по умолчанию из хранилища LocalMachine\My.
            if ((!CertificateHelper.TryGetCertificate(thumbprint, StoreName.My,
                    StoreLocation.LocalMachine, out cert)
                //Если по умолчанию сертификат не нашелся, пытаемся получить по умолчанию из хранилища LocalMachine\WebHosting.
                && !CertificateHelper.TryGetCertificate(thumbprint,
                    "WebHosting", StoreLocation.LocalMachine, out cert)) || cert == null)
            {
                // The store My is searched first and WebHosting only if that lookup fails. A null
                // certificate after a reported success is treated as missing as well.
                throw new InvalidOperationException(string.Format(Resources.MissingTlsCertificateError, thumbprint));
            }
            //Проверяем действителен ли TLS-сертификат в настоящее время. 
            using (cert)
            {
                //Проверяем цепочку сертификатов.
                if (!CertificateHelper.ValidateCertificate(cert, TestTlsRevocation, true))
                {
                    // A chain failure is a hard error. Revocation is consulted only when
                    // TestTlsRevocation is set.
                    throw new Exception(string.Format(Resources.SslSertificatesValidationFailedError, cert.Thumbprint));
                }
                //Проверяем срок действия закрытого ключа сертификата.
                if (TestTlsCertificateSkPeriod && !CertificateHelper.CheckPrivateKeyPeriodByDate(cert, DateTime.Now, false))
                {
                    // When private-key checking is enabled, a private-key period that has already
                    // lapsed is a hard error, checked before any warning.
                    throw new Exception(string.Format(Resources.SslCertificatesPrivateKeyValidationFailedError, cert.Thumbprint, DateTime.Now));
                }
                //Проверяем, что срок действия сертификата в данный момент будет действителен с учетом дельты.
                if (!CertificateHelper.CheckCertificateByDate(cert, DateTime.Now.Add(WarningDelta)))
                {
                    // Checks validity at now plus WarningDelta. For example, with a 3-month delta
                    // (90 days) a certificate that expires in 60 days produces a warning, not a
                    // failure.
                    throw new WarningException(string.Format(Resources.SslCertificateExpireWarning,
                        cert.Thumbprint, WarningDeltaIntValue, CurrentScale));
                }
                //Проверяем, что срок действия закрытого ключа сертификата будет действителен с учетом дельты.
                if (TestTlsCertificateSkPeriod)
                {
                    // This repeats the private-key check at the future date. It runs only after
                    // the current-date key check and the expiry warning have both passed.
                    if (!CertificateHelper.CheckPrivateKeyPeriodByDate(cert, DateTime.Now.Add(WarningDelta), false))
                    {
                        throw new WarningException(string.Format(Resources.SslCertificatesPrivateKeyValidationFailedWarning,
                                                                 cert.Thumbprint, WarningDeltaIntValue, CurrentScale));
                    }
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer layout. The private-key and revocation boxes start disabled, and the master
        /// checkbox handlers enable them. Every editable control is wired to a handler that updates
        /// the status label.
        /// </summary>
        private void InitializeComponent()
        {
            this.testDescriptionTextBox = new TextBox();
            this.statusLabel = new Label();
            this.saveButton = new Button();
            this.testDescriptionLabel = new Label();
            this.warningPeriodLabel = new Label();
            this.testTypeLabel = new Label();
            this.warningPeriodTestBox = new TextBox();
            this.timeScaleComboBox = new ComboBox();
            this.tlsCertificateCheckBox = new CheckBox();
            this.serviceCertificateCheckBox = new CheckBox();
            this.specificCertificateCheckBox1 = new CheckBox();
            this.specificCertificateCheckBox2 = new CheckBox();
            this.tlsPrivateKeyVerificationCheckBox = new CheckBox();
            this.servicePrivateKeyVerificationCheckBox = new CheckBox();
            this.specificPrivateKeyVerificationCheckBox1 = new CheckBox();
            this.specificPrivateKeyVerificationCheckBox2 = new CheckBox();
            this.tlsCertificateGroupBox = new GroupBox();
            this.tlsRevocationCheckBox = new CheckBox();
            this.serviceCertificateGroupBox = new GroupBox();
            this.serviceRevocationCheckBox = new CheckBox();
            this.specificCertificateGroupBox2 = new GroupBox();
            this.specifiсRevocationCheckBox2 = new CheckBox();
            this.specificCertificateGroupBox1 = new GroupBox();
            this.specifiсRevocationCheckBox1 = new CheckBox();
            this.tlsCertificateGroupBox.SuspendLayout();
            this.serviceCertificateGroupBox.SuspendLayout();
            this.specificCertificateGroupBox2.SuspendLayout();
            this.specificCertificateGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // testDescriptionTextBox
            // 
            this.testDescriptionTextBox.BorderStyle = BorderStyle.None;
            this.testDescriptionTextBox.Location = new Point(160, 42);
            this.testDescriptionTextBox.Multiline = true;
            this.testDescriptionTextBox.Name = "testDescriptionTextBox";
            this.testDescriptionTextBox.ReadOnly = true;
            this.testDescriptionTextBox.Size = new Size(382, 107);
            this.testDescriptionTextBox.TabIndex = 14;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new Point(334, 10);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(40, 13);
            this.statusLabel.TabIndex = 13;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new Point(418, 561);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new Size(98, 23);
            this.saveButton.TabIndex = 12;
            this.saveButton.Text = "Сохранить";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new EventHandler(this.SaveButtonClick);
            // 
            // testDescriptionLabel
            // 
            this.testDescriptionLabel.AutoSize = true;
            this.testDescriptionLabel.Location = new Point(17, 42);
            this.testDescriptionLabel.Name = "testDescriptionLabel";
            this.testDescriptionLabel.Size = new Size(57, 13);
            this.testDescriptionLabel.TabIndex = 11;
            this.testDescriptionLabel.Text = "Описание";
            // 
            // warningPeriodLabel
            // 
            this.warningPeriodLabel.AutoSize = true;
            this.warningPeriodLabel.Location = new Point(23, 566);
            this.warningPeriodLabel.Name = "warningPeriodLabel";
            this.warningPeriodLabel.Size = new Size(143, 13);
            this.warningPeriodLabel.TabIndex = 10;
            this.warningPeriodLabel.Text = "Сообщать об истечении за";
            // 
            // testTypeLabel
            // 
            this.testTypeLabel.AutoSize = true;
            this.testTypeLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.testTypeLabel.Location = new Point(17, 10);
            this.testTypeLabel.Name = "testTypeLabel";
            this.testTypeLabel.Size = new Size(27, 13);
            this.testTypeLabel.TabIndex = 9;
            this.testTypeLabel.Text = "тип";
            // 
            // warningPeriodTestBox
            // 
            this.warningPeriodTestBox.Location = new Point(172, 563);
            this.warningPeriodTestBox.Name = "warningPeriodTestBox";
            this.warningPeriodTestBox.Size = new Size(86, 20);
            this.warningPeriodTestBox.TabIndex = 8;
            this.warningPeriodTestBox.TextChanged += new EventHandler(this.WarningPeriodTestBoxTextChanged);
            // 
            // timeScaleComboBox
            // 
            this.timeScaleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.timeScaleComboBox.FormattingEnabled = true;
            this.timeScaleComboBox.Location = new Point(264, 562);
            this.timeScaleComboBox.Name = "timeScaleComboBox";
            this.timeScaleComboBox.Size = new Size(98, 21);
            this.timeScaleComboBox.TabIndex = 15;
            this.timeScaleComboBox.SelectedIndexChanged += new EventHandler(this.TimeScaleComboBoxSelectedIndexChanged);
            // 
            // tlsCertificateCheckBox
            // 
            this.tlsCertificateCheckBox.AutoSize = true;
            this.tlsCertificateCheckBox.Location = new Point(6, 19);
            this.tlsCertificateCheckBox.Name = "tlsCertificateCheckBox";
            this.tlsCertificateCheckBox.Size = new Size(159, 17);
            this.tlsCertificateCheckBox.TabIndex = 16;
            this.tlsCertificateCheckBox.Text = "Проверка срока действия";
            this.tlsCertificateCheckBox.UseVisualStyleBackColor = true;
            this.tlsCertificateCheckBox.CheckedChanged += new EventHandler(this.TlsCertificateCheckBoxCheckedChanged);
            // 
            // serviceCertificateCheckBox
            // 
            this.serviceCertificateCheckBox.AutoSize = true;
            this.serviceCertificateCheckBox.Location = new Point(6, 19);
            this.serviceCertificateCheckBox.Name = "serviceCertificateCheckBox";
            this.serviceCertificateCheckBox.Size = new Size(159, 17);
            this.serviceCertificateCheckBox.TabIndex = 17;
            this.serviceCertificateCheckBox.Text = "Проверка срока действия";
            this.serviceCertificateCheckBox.UseVisualStyleBackColor = true;
            this.serviceCertificateCheckBox.CheckedChanged += new EventHandler(this.ServiceCertificateCheckBoxCheckedChanged);
            // 
            // specificCertificateCheckBox1
            // 
            this.specificCertificateCheckBox1.AutoSize = true;
            this.specificCertificateCheckBox1.Location = new Point(6, 19);
            this.specificCertificateCheckBox1.Name = "specificCertificateCheckBox1";
            this.specificCertificateCheckBox1.Size = new Size(159, 17);
            this.specificCertificateCheckBox1.TabIndex = 18;
            this.specificCertificateCheckBox1.Text = "Проверка срока действия";
            this.specificCertificateCheckBox1.UseVisualStyleBackColor = true;
            this.specificCertificateCheckBox1.CheckedChanged += new EventHandler(this.SpecificCertificateCheckBox1CheckedChanged);
            // 
            // specificCertificateCheckBox2
            // 
            this.specificCertificateCheckBox2.AutoSize = true;
            this.specificCertificateCheckBox2.Location = new Point(6, 19);
            this.specificCertificateCheckBox2.Name = "specificCertificateCheckBox2";
            this.specificCertificateCheckBox2.Size = new Size(159, 17);
            this.specificCertificateCheckBox2.TabIndex = 19;
            this.specificCertificateCheckBox2.Text = "Проверка срока действия";
            this.specificCertificateCheckBox2.UseVisualStyleBackColor = true;
            this.specificCertificateCheckBox2.CheckedChanged += new EventHandler(this.SpecificCertificateCheckBox2CheckedChanged);
            // 
            // tlsPrivateKeyVerificationCheckBox
            // 
            this.tlsPrivateKeyVerificationCheckBox.AutoSize = true;
            this.tlsPrivateKeyVerificationCheckBox.Enabled = false;
            this.tlsPrivateKeyVerificationCheckBox.Location = new Point(6, 42);
            this.tlsPrivateKeyVerificationCheckBox.Name = "tlsPrivateKeyVerificationCheckBox";
            this.tlsPrivateKeyVerificationCheckBox.Size = new Size(262, 17);
            this.tlsPrivateKeyVerificationCheckBox.TabIndex = 20;
            this.tlsPrivateKeyVerificationCheckBox.Text = "Проверка периода действия закрытого ключа";
            this.tlsPrivateKeyVerificationCheckBox.UseVisualStyleBackColor = true;
            // 
            // servicePrivateKeyVerificationCheckBox
            // 
            this.servicePrivateKeyVerificationCheckBox.AutoSize = true;
            this.servicePrivateKeyVerificationCheckBox.Enabled = false;
            this.servicePrivateKeyVerificationCheckBox.Location = new Point(6, 42);
            this.servicePrivateKeyVerificationCheckBox.Name = "servicePrivateKeyVerificationCheckBox";
            this.servicePrivateKeyVerificationCheckBox.Size = new Size(262, 17);
            this.servicePrivateKeyVerificationCheckBox.TabIndex = 21;
            this.servicePrivateKeyVerificationCheckBox.Text = "Проверка периода действия закрытого ключа";
            this.servicePrivateKeyVerificationCheckBox.UseVisualStyleBackColor = true;
            // 
            // specificPrivateKeyVerificationCheckBox1
            // 
            this.specificPrivateKeyVerificationCheckBox1.AutoSize = true;
            this.specificPrivateKeyVerificationCheckBox1.Enabled = false;
            this.specificPrivateKeyVerificationCheckBox1.Location = new Point(6, 42);
            this.specificPrivateKeyVerificationCheckBox1.Name = "specificPrivateKeyVerificationCheckBox1";
            this.specificPrivateKeyVerificationCheckBox1.Size = new Size(261, 17);
            this.specificPrivateKeyVerificationCheckBox1.TabIndex = 22;
            this.specificPrivateKeyVerificationCheckBox1.Text = "Проверять период действия закрытого ключа";
            this.specificPrivateKeyVerificationCheckBox1.UseVisualStyleBackColor = true;
            // 
            // specificPrivateKeyVerificationCheckBox2
            // 
            this.specificPrivateKeyVerificationCheckBox2.AutoSize = true;
            this.specificPrivateKeyVerificationCheckBox2.Enabled = false;
            this.specificPrivateKeyVerificationCheckBox2.Location = new Point(6, 42);
            this.specificPrivateKeyVerificationCheckBox2.Name = "specificPrivateKeyVerificationCheckBox2";
            this.specificPrivateKeyVerificationCheckBox2.Size = new Size(261, 17);
            this.specificPrivateKeyVerificationCheckBox2.TabIndex = 23;
            this.specificPrivateKeyVerificationCheckBox2.Text = "Проверять период действия закрытого ключа";
            this.specificPrivateKeyVerificationCheckBox2.UseVisualStyleBackColor = true;
            // 
            // tlsCertificateGroupBox
            // 
            this.tlsCertificateGroupBox.Controls.Add(this.tlsRevocationCheckBox);
            this.tlsCertificateGroupBox.Controls.Add(this.tlsCertificateCheckBox);
            this.tlsCertificateGroupBox.Controls.Add(this.tlsPrivateKeyVerificationCheckBox);
            this.tlsCertificateGroupBox.Location = new Point(20, 171);
            this.tlsCertificateGroupBox.Name = "tlsCertificateGroupBox";
            this.tlsCertificateGroupBox.Size = new Size(496, 86);
            this.tlsCertificateGroupBox.TabIndex = 24;
            this.tlsCertificateGroupBox.TabStop = false;
            this.tlsCertificateGroupBox.Text = "TLS сертификат";
            // 
            // tlsRevocationCheckBox
            // 
            this.tlsRevocationCheckBox.AutoSize = true;
            this.tlsRevocationCheckBox.Enabled = false;
            this.tlsRevocationCheckBox.Location = new Point(6, 65);
            this.tlsRevocationCheckBox.Name = "tlsRevocationCheckBox";
            this.tlsRevocationCheckBox.Size = new Size(184, 17);
            this.tlsRevocationCheckBox.TabIndex = 27;
            this.tlsRevocationCheckBox.Text = "Проверять отзыв сертификата";
            this.tlsRevocationCheckBox.UseVisualStyleBackColor = true;
            this.tlsRevocationCheckBox.CheckedChanged += new EventHandler(this.TlsRevocationCheckBoxCheckedChanged);
            // 
            // serviceCertificateGroupBox
            // 
            this.serviceCertificateGroupBox.Controls.Add(this.serviceRevocationCheckBox);
            this.serviceCertificateGroupBox.Controls.Add(this.serviceCertificateCheckBox);
            this.serviceCertificateGroupBox.Controls.Add(this.servicePrivateKeyVerificationCheckBox);
            this.serviceCertificateGroupBox.Location = new Point(20, 263);
            this.serviceCertificateGroupBox.Name = "serviceCertificateGroupBox";
            this.serviceCertificateGroupBox.Size = new Size(496, 90);
            this.serviceCertificateGroupBox.TabIndex = 25;
            this.serviceCertificateGroupBox.TabStop = false;
            this.serviceCertificateGroupBox.Text = "Сервисный сертификат";
            // 
            // serviceRevocationCheckBox
            // 
            this.serviceRevocationCheckBox.AutoSize = true;
            this.serviceRevocationCheckBox.Enabled = false;
            this.serviceRevocationCheckBox.Location = new Point(6, 65);
            this.serviceRevocationCheckBox.Name = "serviceRevocationCheckBox";
            this.serviceRevocationCheckBox.Size = new Size(184, 17);
            this.serviceRevocationCheckBox.TabIndex = 26;
            this.serviceRevocationCheckBox.Text = "Проверять отзыв сертификата";
            this.serviceRevocationCheckBox.UseVisualStyleBackColor = true;
            this.serviceRevocationCheckBox.CheckedChanged += new EventHandler(this.ServiceRevocationCheckBoxCheckedChanged);
            // 
            // specificCertificateGroupBox2
            // 
            this.specificCertificateGroupBox2.Controls.Add(this.specifiсRevocationCheckBox2);
            this.specificCertificateGroupBox2.Controls.Add(this.specificCertificateCheckBox2);
            this.specificCertificateGroupBox2.Controls.Add(this.specificPrivateKeyVerificationCheckBox2);
            this.specificCertificateGroupBox2.Location = new Point(20, 449);
            this.specificCertificateGroupBox2.Name = "specificCertificateGroupBox2";
            this.specificCertificateGroupBox2.Size = new Size(496, 85);
            this.specificCertificateGroupBox2.TabIndex = 26;
            this.specificCertificateGroupBox2.TabStop = false;
            this.specificCertificateGroupBox2.Text = "specificCertificateGroupBox2";
            // 
            // specifiсRevocationCheckBox2
            // 
            this.specifiсRevocationCheckBox2.AutoSize = true;
            this.specifiсRevocationCheckBox2.Enabled = false;
            this.specifiсRevocationCheckBox2.Location = new Point(6, 65);
            this.specifiсRevocationCheckBox2.Name = "specifiсRevocationCheckBox2";
            this.specifiсRevocationCheckBox2.Size = new Size(184, 17);
            this.specifiсRevocationCheckBox2.TabIndex = 24;
            this.specifiсRevocationCheckBox2.Text = "Проверять отзыв сертификата";
            this.specifiсRevocationCheckBox2.UseVisualStyleBackColor = true;
            this.specifiсRevocationCheckBox2.CheckedChanged += new EventHandler(this.SpecifiсRevocationCheckBox2CheckedChanged);
            // 
            // specificCertificateGroupBox1
            // 
            this.specificCertificateGroupBox1.Controls.Add(this.specifiсRevocationCheckBox1);
            this.specificCertificateGroupBox1.Controls.Add(this.specificCertificateCheckBox1);
            this.specificCertificateGroupBox1.Controls.Add(this.specificPrivateKeyVerificationCheckBox1);
            this.specificCertificateGroupBox1.Location = new Point(20, 359);
            this.specificCertificateGroupBox1.Name = "specificCertificateGroupBox1";
            this.specificCertificateGroupBox1.Size = new Size(496, 84);
            this.specificCertificateGroupBox1.TabIndex = 27;
            this.specificCertificateGroupBox1.TabStop = false;
            this.specificCertificateGroupBox1.Text = "specificCertificateGroupBox1";
            // 
            // specifiсRevocationCheckBox1
            // 
            this.specifiсRevocationCheckBox1.AutoSize = true;
            this.specifiсRevocationCheckBox1.Enabled = false;
            this.specifiсRevocationCheckBox1.Location = new Point(6, 65);
            this.specifiсRevocationCheckBox1.Name = "specifiсRevocationCheckBox1";
            this.specifiсRevocationCheckBox1.Size = new Size(184, 17);
            this.specifiсRevocationCheckBox1.TabIndex = 25;
            this.specifiсRevocationCheckBox1.Text = "Проверять отзыв сертификата";
            this.specifiсRevocationCheckBox1.UseVisualStyleBackColor = true;
            this.specifiсRevocationCheckBox1.CheckedChanged += new EventHandler(this.SpecifiсRevocationCheckBox1CheckedChanged);
            // 
            // CertificateValidationBase
            // 
            this.Controls.Add(this.specificCertificateGroupBox1);
            this.Controls.Add(this.specificCertificateGroupBox2);
            this.Controls.Add(this.serviceCertificateGroupBox);
            this.Controls.Add(this.tlsCertificateGroupBox);
            this.Controls.Add(this.timeScaleComboBox);
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.warningPeriodLabel);
            this.Controls.Add(this.testTypeLabel);
            this.Controls.Add(this.warningPeriodTestBox);
            this.Name = "CertificateValidationBase";
            this.Size = new Size(542, 602);
            this.tlsCertificateGroupBox.ResumeLayout(false);
            this.tlsCertificateGroupBox.PerformLayout();
            this.serviceCertificateGroupBox.ResumeLayout(false);
            this.serviceCertificateGroupBox.PerformLayout();
            this.specificCertificateGroupBox2.ResumeLayout(false);
            this.specificCertificateGroupBox2.PerformLayout();
            this.specificCertificateGroupBox1.ResumeLayout(false);
            this.specificCertificateGroupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Сохраняет введенные параметры
        /// </summary>
        /// <param name="sender">Кнопка сохранения</param>
        /// <param name="e">Аргументы события</param>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            // Builds a fresh configuration instead of editing the loaded one, so each save
            // replaces every parameter.
            var node = (ITestNode) ParentFormView.ScopeNode;
            var config = new TestConfiguration();
            config.TestName = node.GetName();
            config.TestType = GetConfigurationTypeName();
            // Проверка параметра Delta
            int deltaValue;
            // Applies the same 1 to MaximumDeltaValue bounds as the configuration constructor. On
            // failure it shows an error box and returns before the status label or the node
            // change.
            if (!int.TryParse(warningPeriodTestBox.Text, out deltaValue) || deltaValue > MaximumDeltaValue || deltaValue < 1)
            {
                MessageBox.Show(string.Format(Resources.WrongDeltaValue, MaximumDeltaValue), Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Сериализация параметров
            config.TestParams.Add(DeltaParamStringName, warningPeriodTestBox.Text);
            config.TestParams.Add(ScaleParamStringName, timeScaleComboBox.SelectedItem.ToString());
            // Flags are stored as the text from bool.ToString, "True" or "False".
            config.TestParams.Add(TlsOptionChecked, tlsCertificateCheckBox.Checked.ToString());
            config.TestParams.Add(ServiceCertOptionChecked, serviceCertificateCheckBox.Checked.ToString());
            config.TestParams.Add(Specific1CertChecked, specificCertificateCheckBox1.Checked.ToString());
            config.TestParams.Add(Specific2CertChecked, specificCertificateCheckBox2.Checked.ToString());
            config.TestParams.Add(TlsSkChecked, tlsPrivateKeyVerificationCheckBox.Checked.ToString());
            config.TestParams.Add(ServiceSkChecked, servicePrivateKeyVerificationCheckBox.Checked.ToString());
            config.TestParams.Add(Specific1SkChecked, specificPrivateKeyVerificationCheckBox1.Checked.ToString());
            config.TestParams.Add(Specific2SkChecked, specificPrivateKeyVerificationCheckBox2.Checked.ToString());
            config.TestParams.Add(TlsRevocationChecked, tlsRevocationCheckBox.Checked.ToString());
            config.TestParams.Add(ServiceRevocationChecked, serviceRevocationCheckBox.Checked.ToString());
            config.TestParams.Add(Specific1RevocationChecked, specifiсRevocationCheckBox1.Checked.ToString());
            config.TestParams.Add(Specific2RevocationChecked, specifiсRevocationCheckBox2.Checked.ToString());

            // The status is set to Saved before the configuration goes to the node.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);
            // Gives the new parameters to the owning tree node, which LoadData later reads from
            // through GetTestData.
            node.LoadTestData(config);
        }

        /// <summary>
        /// Any edit to the delta marks the parameters as unsaved.
        /// </summary>
        private void WarningPeriodTestBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Marks the parameters as unsaved when the time scale changes, including when LoadData
        /// selects an item.
        /// </summary>
        private void TimeScaleComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Master switch for the TLS group. The private-key and revocation options can be chosen
        /// only while it is checked.
        /// </summary>
        private void TlsCertificateCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
            // Clearing the dependent boxes before they are disabled means SaveButtonClick never
            // stores True for an option that cannot be edited.
            if (!tlsCertificateCheckBox.Checked)
            {
                tlsPrivateKeyVerificationCheckBox.Checked = false;
                tlsRevocationCheckBox.Checked = false;
            }
            tlsPrivateKeyVerificationCheckBox.Enabled = tlsCertificateCheckBox.Checked;
            tlsRevocationCheckBox.Enabled = tlsCertificateCheckBox.Checked;
        }

        /// <summary>
        /// Same rules as the TLS handler, applied to the service certificate group.
        /// </summary>
        private void ServiceCertificateCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
            if (!serviceCertificateCheckBox.Checked)
            {
                servicePrivateKeyVerificationCheckBox.Checked = false;
                serviceRevocationCheckBox.Checked = false;
            }
            servicePrivateKeyVerificationCheckBox.Enabled = serviceCertificateCheckBox.Checked;
            serviceRevocationCheckBox.Enabled = serviceCertificateCheckBox.Checked;
        }

        /// <summary>
        /// Same rules as the TLS handler, applied to the first specific certificate group.
        /// </summary>
        private void SpecificCertificateCheckBox1CheckedChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
            if (!specificCertificateCheckBox1.Checked)
            {
                specificPrivateKeyVerificationCheckBox1.Checked = false;
                specifiсRevocationCheckBox1.Checked = false;
            }
            specificPrivateKeyVerificationCheckBox1.Enabled = specificCertificateCheckBox1.Checked;
            specifiсRevocationCheckBox1.Enabled = specificCertificateCheckBox1.Checked;
        }

        /// <summary>
        /// Same rules as the TLS handler, applied to the second specific certificate group.
        /// </summary>
        private void SpecificCertificateCheckBox2CheckedChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
            if(!specificCertificateCheckBox2.Checked)
            {
                specificPrivateKeyVerificationCheckBox2.Checked = false;
                specifiсRevocationCheckBox2.Checked = false;
            }
            specificPrivateKeyVerificationCheckBox2.Enabled = specificCertificateCheckBox2.Checked;
            specifiсRevocationCheckBox2.Enabled = specificCertificateCheckBox2.Checked;
        }

        /// <summary>
        /// The revocation boxes only mark the parameters as unsaved; their values are read directly
        /// on save.
        /// </summary>
        private void TlsRevocationCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void ServiceRevocationCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void SpecifiсRevocationCheckBox1CheckedChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void SpecifiсRevocationCheckBox2CheckedChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }
    }
}
