/*
 * Runs a monitoring test that periodically downloads two HSM logs over HTTPS-style GET requests
 * and saves each to a timestamped file, and also serves as the editor for that test's settings.
 * The two-argument constructor reads and validates the stored parameters. Init seeds lastTestTime
 * so that the first Test call downloads at once. Each later Test call downloads only after
 * testRunDelta has elapsed, and asks for records from the previous run's UTC time onward. The
 * parameterless constructor builds the editing controls. LoadData fills them from the node's
 * stored configuration, and SaveButtonClick validates them and hands a new TestConfiguration back
 * to the node.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal partial class HsmLogTest : TestBase
    {
        /// <summary>
        /// Readonly values are set only by the configuring constructor; the parameterless UI
        /// constructor leaves them at these defaults.
        /// </summary>
        private readonly string certificateThumbprint = string.Empty;
        private readonly string displayName = "Загрузка журналов HSM";
        private readonly string friendlyDescription = NortaVio.DSS.MonitoringTool.Properties.Resources.HsmLogTestDescription;
        /// <summary>
        /// Placeholder {0} is the log type, {1} the four-digit year, and {2} to {6} the two-digit
        /// month, day, hour, minute and second.
        /// </summary>
        private readonly string hsm10RequestTemplate = "{0}?fromdate={1}{2}{3}{4}{5}{6}";
        /// <summary>
        /// The same fields as the V1 template, but joined with an underscore instead of a fromdate
        /// query parameter.
        /// </summary>
        private readonly string hsm20RequestTemplate = "{0}_{1}{2}{3}{4}{5}{6}";
        private readonly string hsmAddress = string.Empty;
        private readonly string hsmEvent = "eventlog";
        private readonly HsmVersion hsmVersion;
        private readonly string logPath = string.Empty;
        /// <summary>
        /// Marks the start of the next download window; Init moves it back from MinValue, and each
        /// download run moves it to the current UTC time.
        /// </summary>
        private DateTime lastTestTime = DateTime.MinValue;
        /// <summary>
        /// Assigned only by SetDelta; it is both the wait between runs and the length of the window
        /// Init seeds.
        /// </summary>
        private TimeSpan testRunDelta;

        private const string ParamHsmAddress = "Hsm";
        private const string ParamHsmVersionName = "HsmVersion";
        private const string ParamThumbprintName = "Thumbprint";
        private const string ParamDeltaName = "Delta";
        private const string ParamScaleName = "Scale";
        private const string ParamSavepathName = "SavePath";
        /// <summary>
        /// The constructor and SaveButtonClick share this bound, so the period must be an integer
        /// from 1 to 1000 in both places.
        /// </summary>
        private const int MaximumDeltaValue = 1000;
        private const string HmsAudit = "auditlog";
        public HsmLogTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration) : base(configSettings, testConfiguration)
        {
            // Any failure here, including the delta check and an unrecognised scale in SetDelta,
            // is rethrown as a plain Exception that keeps only the original message.
            try
            {
                GetStringValueFromConfig(testConfiguration, ParamHsmAddress, out hsmAddress);
                GetStringValueFromConfig(testConfiguration, ParamThumbprintName, out certificateThumbprint);
                GetStringValueFromConfig(testConfiguration, ParamSavepathName, out logPath);
                string tempData;
                GetStringValueFromConfig(testConfiguration, ParamDeltaName, out tempData);
                int delta;
                // Unparseable text, zero, negatives and values above 1000 are all rejected before
                // SetDelta sees them.
                if (!int.TryParse(tempData, out delta) || (delta > MaximumDeltaValue) || (delta < 1))
                {
                    throw new ArgumentException(string.Format(NortaVio.DSS.MonitoringTool.Properties.Resources.ParamIsNotValidIntError, ParamDeltaName));
                }
                string scaleName;
                GetStringValueFromConfig(testConfiguration, ParamScaleName, out scaleName);
                TimeScale scale = TimeScale.GetTypeByName(scaleName);
                SetDelta(delta, scale);
                string hsmVersionName;
                GetStringValueFromConfig(testConfiguration, ParamHsmVersionName, out hsmVersionName);
                hsmVersion = HsmVersion.GetTypeByName(hsmVersionName);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format(NortaVio.DSS.MonitoringTool.Properties.Resources.TestParamsError, e.Message));
            }
        }

        /// <summary>
        /// Used for the settings view; the test fields keep their defaults, so this instance is
        /// meant for LoadData and the event handlers, not for Test.
        /// </summary>
        public HsmLogTest()
        {
            InitializeComponent();
        }

        public override LicenceTestType GetLicence()
        {
            // Returns both flags combined, so the test applies under either licence type.
            return LicenceTestType.Dss | LicenceTestType.CaCa;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.General;
        }

        public override bool MinModeSupported()
        {
            return true;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        public override void Init()
        {
            // Backdating by exactly one period makes the elapsed-time check in Test true on the
            // first call.
            lastTestTime = DateTime.UtcNow - testRunDelta;
        }

        public override void Test()
        {
            // When the period has not yet elapsed, the else branch reports completion without
            // contacting the HSM.
            if (DateTime.UtcNow.CompareTo(lastTestTime.Add(testRunDelta)) >= 0)
            {
                try
                {
                    X509Certificate2 cert;
                    // The certificate comes from the local machine's personal store, the same
                    // store SelectCertButtonClick lists.
                    using (
                        var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
                    {
                        store.Open(OpenFlags.OpenExistingOnly);
                        // With validOnly set to false, expired or untrusted certificates with this
                        // thumbprint still match.
                        var certCollection = store.Certificates.Find(
                            X509FindType.FindByThumbprint,
                            certificateThumbprint,
                            false);

                        if (certCollection.Count == 0)
                        {
                            // A missing certificate ends the run through the catch below, so
                            // Result.Completed is not set and lastTestTime is not advanced.
                            throw new Exception(string.Format(NortaVio.DSS.MonitoringTool.Properties.Resources.HsmAuditorCertificateMissingError,
                                                              certificateThumbprint));
                        }

                        cert = certCollection[0];
                    }

                    // The old time becomes the fromdate of both requests. lastTestTime is advanced
                    // before downloading, so the next window starts now even if a download below
                    // throws.
                    var date = lastTestTime;
                    lastTestTime = DateTime.UtcNow;

                    string requestTemplate;


                    // Any version other than V1 uses the V2 template.
                    if (hsmVersion == HsmVersion.V1)
                        requestTemplate = hsm10RequestTemplate;
                    else
                        requestTemplate = hsm20RequestTemplate;

                    // The audit log is fetched first; if it throws, the event log is not fetched
                    // in this run.
                    GetHsmLog(requestTemplate, HmsAudit, date, cert);
                    GetHsmLog(requestTemplate, hsmEvent, date, cert);

                    Result.Completed = true;
                    Result.Output = string.Format("Журналы HSM были загружены по адресу [{0}]", logPath);
                }
                catch (Exception e)
                {
                    ExceptionList.Add(new Exception(string.Format(NortaVio.DSS.MonitoringTool.Properties.Resources.TestHsmLogError, e.Message)));
                }
            }
            else
            {
                Result.Completed = true;
            }
        }

        private void SetDelta(int delta, TimeScale scale)
        {
            // This check repeats the constructor's lower bound.
            if (delta < 1)
            {
                throw new InvalidDataException(string.Format(NortaVio.DSS.MonitoringTool.Properties.Resources.InvalidWarningPeriod, delta));
            }
            if (scale == TimeScale.Hours)
            {
                testRunDelta = new TimeSpan(delta, 0, 0);
                return;
            }
            if (scale == TimeScale.Days)
            {
                testRunDelta = new TimeSpan(delta, 0, 0, 0);
                return;
            }
            if (scale == TimeScale.Months)
            {
                // Months count as 30 days and years as 365 days; for example, delta 2 with Months
                // gives a 60-day span. The largest case, 1000 years, gives 365000 days.
                testRunDelta = new TimeSpan(delta * 30, 0, 0, 0);
                return;
            }
            if (scale == TimeScale.Years)
            {
                testRunDelta = new TimeSpan(delta * 365, 0, 0, 0);
                return;
            }
            // Reached when scale matches none of the four supported values.
            throw new ArgumentNullException("scale");
        }

        private void GetHsmLog(string requestTemplate, string logType, DateTime requestTime, X509Certificate2 cert)
        {
            // The formatted part is appended directly to hsmAddress, which SaveButtonClick stores
            // with a trailing slash. For V1 and the audit log this gives address +
            // "auditlog?fromdate=" followed by year, month, day, hour, minute and second; a month
            // of 3 is written as "03".
            var request =
                (HttpWebRequest)
                WebRequest.Create(
                    hsmAddress +
                    string.Format(requestTemplate, logType, requestTime.Year, requestTime.Month.ToString("d2"),
                                  requestTime.Day.ToString("d2"), requestTime.Hour.ToString("d2"),
                                  requestTime.Minute.ToString("d2"), requestTime.Second.ToString("d2")));

            // Setting Proxy to null sends the request directly, bypassing any system proxy.
            request.Proxy = null;
            request.Method = "GET";
            // The auditor certificate is presented as the TLS client certificate.
            request.ClientCertificates.Add(cert);
            // The file is named logType_ followed by the same timestamp digits plus ".txt" under
            // logPath, which is stored with a trailing backslash. File.Create overwrites an
            // existing file with that name.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (Stream respStream = response.GetResponseStream())
            using (FileStream fileStream = File.Create(logPath +
                                       string.Format("{0}_{1}{2}{3}{4}{5}{6}.txt", logType, requestTime.Year,
                                                     requestTime.Month.ToString("d2"), requestTime.Day.ToString("d2"),
                                                     requestTime.Hour.ToString("d2"), requestTime.Minute.ToString("d2"),
                                                     requestTime.Second.ToString("d2"))))
            {
                respStream.CopyTo(fileStream);
                fileStream.Close();
            }
        }

        public override void LoadData()
        {
            // These defaults apply when the node has no saved parameters; saved values override
            // them below.
            timeScaleComboBox.Items.Add(TimeScale.Hours);
            timeScaleComboBox.Items.Add(TimeScale.Days);
            timeScaleComboBox.Items.Add(TimeScale.Months);
            timeScaleComboBox.Items.Add(TimeScale.Years);
            timeScaleComboBox.SelectedItem = TimeScale.Days;
            hsmVersionComboBox.Items.Add(HsmVersion.V1);
            hsmVersionComboBox.Items.Add(HsmVersion.V2);
            hsmVersionComboBox.SelectedItem = HsmVersion.V1;

            testDescriptionTextBox.Text = friendlyDescription;

            // The settings come from the tree node that hosts this view, not from the instance's
            // readonly fields.
            var config = ((ITestNode)ParentFormView.ScopeNode).GetTestData();

            if (config.TestParams.Count != 0)
            {
                string data;
                // Each control is filled only when its own parameter is present, so a partial
                // configuration leaves the remaining defaults in place.
                if (TryGetStringValueFromConfig(config, ParamDeltaName, out data, ""))
                {
                    testPeriodTestBox.Text = data;
                }
                string timeScaleName;
                if (TryGetStringValueFromConfig(config, ParamScaleName, out timeScaleName, ""))
                {
                    timeScaleComboBox.SelectedItem = TimeScale.GetTypeByName(timeScaleName);
                }
                string hsmVersionName;
                if (TryGetStringValueFromConfig(config, ParamHsmVersionName, out hsmVersionName, ""))
                {
                    hsmVersionComboBox.SelectedItem = HsmVersion.GetTypeByName(hsmVersionName);
                }
                string date;
                if (TryGetStringValueFromConfig(config, ParamHsmAddress, out date, ""))
                {
                    hsmAddressTextBox.Text = date;
                }
                string savepath;
                if (TryGetStringValueFromConfig(config, ParamSavepathName, out savepath, ""))
                {
                    pathTextBox.Text = savepath;
                }
                string hsmAuditCertificateThumbprint;
                if (TryGetStringValueFromConfig(config, ParamThumbprintName, out hsmAuditCertificateThumbprint, ""))
                {
                    thumbprintTextBox.Text = hsmAuditCertificateThumbprint;
                }

                // Filling the controls fires the change handlers, which set the status to Changed;
                // this line runs afterwards so the final status reads Loaded.
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                hsmAddressTextBox.Text = "";
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }

        private void SaveButtonClick(object sender, EventArgs e)
        {
            Uri hsmUri;
            // Only absolute http or https addresses pass; relative paths and other schemes show an
            // error and nothing is saved.
            if (!Uri.TryCreate(hsmAddressTextBox.Text, UriKind.Absolute, out hsmUri) ||
                (hsmUri.Scheme != Uri.UriSchemeHttp && hsmUri.Scheme != Uri.UriSchemeHttps))
            {
                MessageBox.Show(NortaVio.DSS.MonitoringTool.Properties.Resources.WrongServiceAddress,
                                NortaVio.DSS.MonitoringTool.Properties.Resources.ErrorMessageBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            int delta;
            if (!int.TryParse(testPeriodTestBox.Text, out delta) || (delta > MaximumDeltaValue) || (delta < 1))
            {
                MessageBox.Show(string.Format(NortaVio.DSS.MonitoringTool.Properties.Resources.WrongDeltaValue, MaximumDeltaValue),
                                NortaVio.DSS.MonitoringTool.Properties.Resources.ErrorMessageBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            try
            {
                // Called only for its exception, so an invalid path aborts the save before any
                // configuration is built.
                Path.GetFullPath(pathTextBox.Text);
            }
            catch (Exception)
            {
                MessageBox.Show(NortaVio.DSS.MonitoringTool.Properties.Resources.WrongSystemPath,
                                NortaVio.DSS.MonitoringTool.Properties.Resources.ErrorMessageBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            var testNode = (ITestNode)ParentFormView.ScopeNode;
            var config = new TestConfiguration();
            config.TestName = testNode.GetName();
            config.TestType = GetConfigurationTypeName();
            // The period is stored as the entered text; the configuring constructor parses it
            // again with the same range.
            config.TestParams.Add(ParamDeltaName, testPeriodTestBox.Text);
            config.TestParams.Add(ParamScaleName, timeScaleComboBox.SelectedItem.ToString());
            config.TestParams.Add(ParamHsmAddress, hsmAddressTextBox.Text.Trim());
            // The trailing slash lets GetHsmLog append the log name directly after the address.
            if (!config.TestParams[ParamHsmAddress].EndsWith("/"))
            {
                config.TestParams[ParamHsmAddress] += "/";
            }
            config.TestParams.Add(ParamSavepathName, Path.GetFullPath(pathTextBox.Text));
            // The trailing backslash lets GetHsmLog append the file name directly after the save
            // path.
            if (!config.TestParams[ParamSavepathName].EndsWith("\\"))
            {
                config.TestParams[ParamSavepathName] += "\\";
            }
            config.TestParams.Add(ParamThumbprintName, thumbprintTextBox.Text);
            config.TestParams.Add(ParamHsmVersionName, hsmVersionComboBox.SelectedItem.ToString());
            // The status is set before the configuration is passed to the node with LoadTestData.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);
            testNode.LoadTestData(config);
        }

        /// <summary>
        /// This handler and the four that follow do the same thing: any edit to a field marks the
        /// parameters as Changed until they are saved again.
        /// </summary>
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

        private void SelectCertButtonClick(object sender, EventArgs e)
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.OpenExistingOnly);
                // The dialog is modal to this control's window and allows a single choice;
                // cancelling returns an empty collection, and the thumbprint is then left
                // unchanged.
                var selected = X509Certificate2UI.SelectFromCollection(store.Certificates, "Выбор сертификата", "",
                                                                       X509SelectionFlag.SingleSelection, this.Handle);
                if (selected.Count != 0)
                {
                    // Setting the read-only thumbprint box fires ThumbprintTextBoxTextChanged,
                    // which marks the parameters as Changed.
                    thumbprintTextBox.Text = selected[0].Thumbprint;
                }
            }
        }
    }
}
