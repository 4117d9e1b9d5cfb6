/*
 * Checks the signature server's cryptographic providers as a monitoring test and also serves as
 * the settings panel for that test. The configuration constructor reads the group and master-key
 * flags and, when master-key checking is on, validates the warning deltas and time scales. Test
 * then opens the server database through the registry connection string, tests every enabled
 * provider, and can open each provider's key container to compare the master key's end of validity
 * and read-only date against those deltas. Problems go into ExceptionList, as WarningException
 * when advisory and plain Exception when they fail the run, and Result.Completed is set only when
 * nothing but warnings was collected. In the GUI, LoadData fills the controls from the node's
 * stored TestConfiguration and SaveButtonClick writes them back under the same parameter keys.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using NortaVio.DSS.Common.Cryptography;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Interfaces;
using NortaVio.DSS.Common.Cryptography.Managers;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.SignatureServer.Data.Entities;
using NortaVio.DSS.SignatureServer.Data.Store;
using NortaVio.DSS.SignatureServer.Managers.Cryptography;
using NortaVio.DSS.SignatureServer.Managers.Configuration;

using Data = NortaVio.DSS.SignatureServer.Data;
using Tester = NortaVio.DSS.MonitoringTool.Tester;

#endregion

namespace NortaVio.DSS.MonitoringTool.Tester.Test {
    public partial class NortaVioviderTest : TestBase {
        /// <summary>
        /// Keys under which the master-key warning delta and its time scale are stored in the test
        /// parameters; SaveButtonClick writes them, and both the configuration constructor and
        /// LoadData read them back.
        /// </summary>
        private const string DeltaParamStringName = "delta";
        private const string ScaleParamStringName = "scale";

        /// <summary>
        /// Same pair for the read-only warning, which is compared against the date the key enters
        /// read-only status rather than against its expiry.
        /// </summary>
        private const string ReadOnlyDeltaParamStringName = "readOnlyDelta";
        private const string ReadOnlyScaleParamStringName = "readOnlyScale";

        /// <summary>
        /// Container parameter naming the site passed to the registry manager; when it is absent,
        /// Test falls back to DefaultSiteId.
        /// </summary>
        private const string SiteIdParamStringName = "SiteId";
        private const string DefaultSiteId = "1";
        /// <summary>
        /// Container parameter holding the signature server display name, passed to
        /// SignServerRegManager.Init together with the site id.
        /// </summary>
        private const string SignServerDisplayNameParamStringName = "SsDisplayName";

        /// <summary>
        /// CryptoAPI flags combined for CryptAcquireContext: the machine key set is used instead of
        /// the current user's, and silent mode makes the call fail rather than show any UI, which a
        /// background test cannot answer.
        /// </summary>
        private const uint CryptMachineKeySet = 0x20;
        private const uint CryptSilent = 0x40;

        /// <summary>
        /// Raw delta counts from configuration, validated to 1..MaximumDeltaValue by the
        /// configuration constructor and turned into a TimeSpan by the properties below using the
        /// matching scale.
        /// </summary>
        protected int WarningDeltaIntValue;
        protected int ReadOnlyWarningDeltaIntValue;

        /// <summary>
        /// Converts WarningDeltaIntValue into a span using CurrentScale, counting a month as 30
        /// days and a year as 365; for example 3 with Months gives 90 days, and the maximum 1000
        /// with Years gives 365000 days. Any other scale throws.
        /// </summary>
        protected TimeSpan WarningDelta
        {
            get
            {
                if (CurrentScale == TimeScale.Hours) {
                    return new TimeSpan(WarningDeltaIntValue, 0, 0);
                }

                if (CurrentScale == TimeScale.Days) {
                    return new TimeSpan(WarningDeltaIntValue, 0, 0, 0);
                }

                if (CurrentScale == TimeScale.Months) {
                    return new TimeSpan(WarningDeltaIntValue * 30, 0, 0, 0);
                }

                if (CurrentScale == TimeScale.Years) {
                    return new TimeSpan(WarningDeltaIntValue * 365, 0, 0, 0);
                }

                throw new ArgumentNullException(nameof(CurrentScale));
            }
        }

        /// <summary>
        /// Same conversion for the read-only warning, driven by ReadOnlyCurrentScale and
        /// ReadOnlyWarningDeltaIntValue; 2 with Hours gives a two-hour window.
        /// </summary>
        protected TimeSpan ReadOnlyWarningDelta
        {
            get
            {
                if (ReadOnlyCurrentScale == TimeScale.Hours) {
                    return new TimeSpan(ReadOnlyWarningDeltaIntValue, 0, 0);
                }

                if (ReadOnlyCurrentScale == TimeScale.Days) {
                    return new TimeSpan(ReadOnlyWarningDeltaIntValue, 0, 0, 0);
                }

                if (ReadOnlyCurrentScale == TimeScale.Months) {
                    return new TimeSpan(ReadOnlyWarningDeltaIntValue * 30, 0, 0, 0);
                }

                if (ReadOnlyCurrentScale == TimeScale.Years) {
                    return new TimeSpan(ReadOnlyWarningDeltaIntValue * 365, 0, 0, 0);
                }

                throw new ArgumentNullException(nameof(ReadOnlyCurrentScale));
            }
        }

        /// <summary>
        /// Boolean parameter keys for the two optional checks; SaveButtonClick stores them as
        /// bool.ToString output.
        /// </summary>
        private const string ParamProvGroupStringName = "TestNortaVioviderGroup";
        private const string ParamMaterKeyPeriodStringName = "TestMaterKeyPeriod";

        /// <summary>
        /// Boolean parameter key for skipping the warning about keys already in read-only status.
        /// </summary>
        private const string IgnoreReadOnlyCheckBoxParamStringName = "IgnoreReadOnly";

        /// <summary>
        /// Upper bound for both deltas, enforced both when saving from the GUI and when
        /// constructing from configuration.
        /// </summary>
        private const int MaximumDeltaValue = 1000;

        /// <summary>
        /// Set once by the configuration constructor; group mode downgrades individual provider
        /// failures to warnings and instead fails the run on groups with no passing provider.
        /// </summary>
        private readonly bool testProviderGroup;
        private readonly bool testMasterKeyPeriod;

        /// <summary>
        /// Both default to days and are replaced from configuration only when master-key checking
        /// is on.
        /// </summary>
        protected TimeScale CurrentScale = TimeScale.Days;
        protected TimeScale ReadOnlyCurrentScale = TimeScale.Days;

        protected bool IgnoreReadOnly;

        /// <summary>
        /// Runtime constructor used when the test is executed from configuration. The delta and
        /// scale parameters are read and validated only when master-key checking is enabled, so an
        /// out-of-range delta stops construction only in that case.
        /// </summary>
        public NortaVioviderTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration) {
            TryGetBoolValueFromConfig(testConfiguration, ParamProvGroupStringName, out testProviderGroup);
            TryGetBoolValueFromConfig(testConfiguration, ParamMaterKeyPeriodStringName, out testMasterKeyPeriod);

            if (testMasterKeyPeriod) {
                string warningDeltaStringValue;

                // A missing delta defaults to "1", so the warning window becomes one unit of the
                // chosen scale.
                TryGetStringValueFromConfig(
                    testConfiguration,
                    DeltaParamStringName,
                    out warningDeltaStringValue, "1");

                // Rejects non-numeric, zero, negative and above-1000 values with ArgumentException
                // before any test run starts.
                if (!int.TryParse(warningDeltaStringValue, out WarningDeltaIntValue)
                    || WarningDeltaIntValue > MaximumDeltaValue
                    || WarningDeltaIntValue < 1) {
                    throw new ArgumentException(string.Format(
                        Resources.ParamIsNotValidIntError,
                        DeltaParamStringName));
                }

                string currentScaleAsString;

                TryGetStringValueFromConfig(
                    testConfiguration,
                    ScaleParamStringName,
                    out currentScaleAsString,
                    TimeScale.Days.ToString());

                // Parses the scale name written by SaveButtonClick; a missing entry yields Days.
                CurrentScale = TimeScale.GetTypeByName(currentScaleAsString);

                string readOnlyWarningDeltaStringValue;

                TryGetStringValueFromConfig(
                    testConfiguration,
                    ReadOnlyDeltaParamStringName,
                    out readOnlyWarningDeltaStringValue, "1");

                if (!int.TryParse(readOnlyWarningDeltaStringValue, out ReadOnlyWarningDeltaIntValue)
                    || ReadOnlyWarningDeltaIntValue > MaximumDeltaValue
                    || ReadOnlyWarningDeltaIntValue < 1) {
                    throw new ArgumentException(string.Format(
                        Resources.ParamIsNotValidIntError,
                        ReadOnlyDeltaParamStringName));
                }

                string readOnlyCurrentScaleAsString;

                TryGetStringValueFromConfig(
                    testConfiguration,
                    ReadOnlyScaleParamStringName,
                    out readOnlyCurrentScaleAsString,
                    TimeScale.Days.ToString());

                ReadOnlyCurrentScale = TimeScale.GetTypeByName(readOnlyCurrentScaleAsString);

                // Read only in this branch, so IgnoreReadOnly stays false when master-key checking
                // is off; it is consulted only by that check anyway.
                TryGetBoolValueFromConfig(testConfiguration, IgnoreReadOnlyCheckBoxParamStringName, out IgnoreReadOnly);
            }
        }

        /// <summary>
        /// Parameterless constructor used for the settings panel; it only builds the controls and
        /// leaves the configuration fields at their defaults.
        /// </summary>
        public NortaVioviderTest() {
            InitializeComponent();
        }

        /// <summary>
        /// Name shown in the test tree and in the panel header through GetTestDisplayName.
        /// </summary>
        private readonly string displayName = "Тест криптопровайдеров Сервиса Подписи DSS";
        private readonly string friendlyDescription = Resources.NortaVioviderAvailiabilityTestDescription;

        #region ITestImplementation Members

        /// <summary>
        /// Инициализация теста из консоли или службы
        /// </summary>
        public override void Init() {
        }

        /// <summary>
        /// Проверка действия - выполняется проверка криптопровайдеров и, при необходимости, периода действия их мастер-ключей
        /// </summary>
        public override void Test() {
            // Everything below runs inside one try, so any failure while reaching the server, such
            // as registry, database or provider initialisation errors, is recorded as a single
            // run-failing error instead of propagating.
            try {
                //Set a fallback value for 'SiteId' tag
                if (!ContainerSettings.ContainerParams.TryGetValue(SiteIdParamStringName, out string siteId))
                {
                    siteId = DefaultSiteId;
                }

                // The registry manager supplies the connection string for the signature server
                // database registered next.
                var registryManager = new SignServerRegManager();

                registryManager.Init(
                    siteId,
                    ContainerSettings.ContainerParams.GetStringValue(SignServerDisplayNameParamStringName),
                    false);

                var databaseFactory = new NortaVio.DSS.Common.Utils.DBManagerFactory();

                databaseFactory.Register(
                    typeof (NortaVio.DSS.SignatureServer.Data.Entities.SignatureServerDB),
                    registryManager.ConnectionString,
                    true);

                // The store and the manager are disposed in reverse order when the checks finish
                // or throw.
                using (var providerStore =
                    new DssNortaVioviderStore(databaseFactory.CreateDBManager<SignatureServerDB>())) {
                    using (
                        var providerManager = new SignServerNortaVioviderManager(providerStore, null)) {
                        // Maps a provider group id to whether any enabled provider of that group
                        // passed; during the first pass it is filled only in group mode.
                        var providerGroupStatus = new Dictionary<Guid, bool>();

                        // First pass, availability of each enabled provider. Disabled providers
                        // are skipped and neither pass nor fail their group.
                        foreach (NortaVioviderDescription description in providerManager.NortaVioviderDescriptions) {
                            try {
                                if (!description.IsEnabled) {
                                    continue;
                                }

                                Exception exception;

                                // A failed check is rethrown so that the per-provider catch below
                                // records it and the loop moves on to the next provider.
                                if (!providerManager.TestProvider(description.ID, out exception)) {
                                    throw exception;
                                }

                                // A success marks the group as passing and overwrites any earlier
                                // failure entry, so a group passes as soon as one of its providers
                                // does, in whatever order they come.
                                if (testProviderGroup) {
                                    if (!providerGroupStatus.ContainsKey(description.GroupID)) {
                                        providerGroupStatus.Add(description.GroupID, true);
                                    } else {
                                        providerGroupStatus[description.GroupID] = true;
                                    }
                                }
                            } catch (Exception ex) {
                                // Without group mode a provider failure fails the run; with it the
                                // failure is only a warning, and the group is recorded as failing
                                // only if no earlier provider of it has passed.
                                if (!testProviderGroup) {
                                    ExceptionList.Add(new Exception(string.Format(Resources.TestNortaviovidersLogError, ex.Message)));
                                }
                                else {
                                    if (!providerGroupStatus.ContainsKey(description.GroupID)) {
                                        providerGroupStatus.Add(description.GroupID, false);
                                    }

                                    ExceptionList.Add(new WarningException(string.Format(Resources.TestNortaviovidersLogError, ex.Message)));
                                }
                            }
                        }

                        // Groups still set to false had no passing provider; their ids are joined
                        // with commas into one run-failing error.
                        if (testProviderGroup) {
                            var failedGroups = providerGroupStatus.Keys.Where(k => !providerGroupStatus[k]).ToList();

                            if (failedGroups.Count != 0) {
                                ExceptionList.Add(new Exception(string.Format(Resources.TestNortaviovidersGroupLogError, string.Join(", ", failedGroups))));
                            }
                        }

                        // Second pass, master-key validity. All groups from the first pass are
                        // reset to false so they must pass this check again; outside group mode
                        // the dictionary is still empty here.
                        if (testMasterKeyPeriod) {
                            providerGroupStatus.Keys.ToList().ForEach(k => providerGroupStatus[k] = false);

                            // Providers must be initialised before their objects can be fetched; a
                            // failure here goes to the outer catch and fails the run.
                            if (!providerManager.InitializeNortaVioviders(forTest:true)) {
                                throw new Exception(Resources.NortaVioviderCollectionInitError);
                            }

                            foreach (NortaVioviderDescription description in providerManager.NortaVioviderDescriptions) {
                                try {
                                    if (!description.IsEnabled) {
                                        continue;
                                    }

                                    // Providers whose type name contains either of these names are
                                    // not opened and count as passing for their group.
                                    if (description.TypeDescription.AssemblyQualifiedTypeName.Contains("NortaVio.DSS.SignatureServer.Managers.Cryptography.DSSCryptProviderLite") ||
                                        description.TypeDescription.AssemblyQualifiedTypeName.Contains("DSSCryptProviderCommon")) {
                                        providerGroupStatus[description.GroupID] = true;
                                        continue;
                                    }

                                    IDSSCryptProvider dssCryptProvider = providerManager.GetProviderObject(description.ID);
                                    SafeCryptProviderHandle safeCryptProviderHandle;
                                    // Opens the provider's key container by container name,
                                    // provider name and type; on failure the Win32 error code is
                                    // wrapped in a CryptographicException and the provider is
                                    // reported through the catch below.
                                    if (!NativeMethods.CryptAcquireContext(out safeCryptProviderHandle, dssCryptProvider.ContainerName, dssCryptProvider.Name, dssCryptProvider.Type, CryptMachineKeySet | CryptSilent)) {
                                        var cryptoException = new CryptographicException(Marshal.GetLastWin32Error());
                                        throw new Exception(string.Format(Resources.TestNortaviovidersLogError, string.Empty), cryptoException);
                                    }

                                    // The handle is disposed once the lifetime has been read,
                                    // whatever the outcome of the date checks.
                                    using (safeCryptProviderHandle) {
                                        PrivateKeyUsagePeriod keyLifeTime = NativeMethods.GetKeyLifeTime(safeCryptProviderHandle);
                                        // A key with no lifetime data or no end date passes
                                        // without further checks.
                                        if (keyLifeTime != null && keyLifeTime.HasNotAfter) {
                                            DateTime expirationDate = keyLifeTime.NotAfter.Value;
                                            // An already expired key raises a plain Exception,
                                            // which fails the run unless group mode downgrades it
                                            // to a warning.
                                            if (expirationDate.CompareTo(DateTime.Now) < 0) {
                                                throw new Exception(string.Format(
                                                    Resources.TestNortaviovidersLogError,
                                                    string.Format(Resources.NortaVioviderMasterKeyExpiredError,
                                                        dssCryptProvider.ContainerName, dssCryptProvider.ID,
                                                        expirationDate)));
                                            }

                                            // An expiry inside the warning window is only a
                                            // warning, and the group still counts as passing.
                                            // Example: with 30 Days and an expiry 10 days from
                                            // now, now plus 30 days lies past the expiry, so the
                                            // warning is raised.
                                            if (expirationDate.CompareTo(DateTime.Now + WarningDelta) < 0) {
                                                if (testProviderGroup) {
                                                    providerGroupStatus[description.GroupID] = true;
                                                }

                                                throw new WarningException(string.Format(
                                                    Resources.TestNortaviovidersLogError,
                                                    string.Format(
                                                        Resources.NortaVioviderMasterKeyExpiredAt,
                                                        dssCryptProvider.ContainerName, dssCryptProvider.ID,
                                                        WarningDeltaIntValue, CurrentScale)));
                                            }

                                            // Read-only check, based on the group's
                                            // prolongation-months setting; if that setting is
                                            // missing or not an integer, the check is skipped and
                                            // the provider passes.
                                            Guid groupID = description.GroupID;

                                            string privateKeyUsagePeriodProlongationMonths;
                                            int privateKeyUsagePeriodProlongationMonthsIntValue;

                                            if (providerManager.GroupSettings(groupID).TryGetValue(NortaVioviderParam.PrivateKeyUsagePeriodProlongationMonths,
                                                out privateKeyUsagePeriodProlongationMonths) && int.TryParse(privateKeyUsagePeriodProlongationMonths, out privateKeyUsagePeriodProlongationMonthsIntValue)) {
                                                // The read-only date lies that many months before
                                                // expiry; for example an expiry in 14 months with a
                                                // setting of 12 gives a read-only date 2 months from
                                                // now, which a 3 Months (90 day) window reports.
                                                DateTime readOnlyStatusDate = expirationDate.AddMonths(-1 * privateKeyUsagePeriodProlongationMonthsIntValue);

                                                if (readOnlyStatusDate.CompareTo(DateTime.Now + ReadOnlyWarningDelta) < 0) {
                                                    if (testProviderGroup) {
                                                        providerGroupStatus[description.GroupID] = true;
                                                    }

                                                    // When the read-only date has already passed, the
                                                    // warning is suppressed if IgnoreReadOnly is set,
                                                    // and the other warning is skipped because readOnly
                                                    // is true, so such a provider ends up passing.
                                                    bool readOnly = false;
                                                    if (readOnlyStatusDate.CompareTo(DateTime.Now) < 0) {
                                                        readOnly = true;

                                                        if (!IgnoreReadOnly) {
                                                            throw new WarningException(string.Format(
                                                                    Resources.TestNortaviovidersLogError,
                                                                        string.Format(
                                                                            Resources.NortaVioviderMasterKeyReadOnlyExpired,
                                                                            dssCryptProvider.ContainerName, dssCryptProvider.ID)));
                                                        }
                                                    }

                                                    // Reached only for a read-only date that is still in
                                                    // the future but inside the window.
                                                    if (!readOnly) {
                                                        throw new WarningException(string.Format(
                                                                    Resources.TestNortaviovidersLogError,
                                                                        string.Format(
                                                                            Resources.NortaVioviderMasterKeyReadOnlyExpiredAt,
                                                                            dssCryptProvider.ContainerName, dssCryptProvider.ID,
                                                                                ReadOnlyWarningDeltaIntValue, ReadOnlyCurrentScale)));
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Reached only when no check threw, including the ignored
                                    // read-only case.
                                    providerGroupStatus[description.GroupID] = true;
                                } catch (WarningException wex) {
                                    // Warnings from the date checks are wrapped again with the
                                    // same log format, so their text carries that format twice; on
                                    // their own they never fail the run.
                                    ExceptionList.Add(new WarningException(
                                        string.Format(Resources.TestNortaviovidersLogError, wex.Message)));
                                } catch (Exception ex) {
                                    // Any other error, such as a failed container open or an
                                    // expired key, follows the same rule as in the first pass:
                                    // run-failing outside group mode, a warning inside it.
                                    if (!testProviderGroup) {
                                        ExceptionList.Add(new Exception(string.Format(Resources.TestNortaviovidersLogError, ex.Message)));
                                    }
                                    else {
                                        ExceptionList.Add(new WarningException(string.Format(Resources.TestNortaviovidersLogError, ex.Message)));
                                    }
                                }
                            }

                            // Groups that still have no passing provider after the master-key pass
                            // fail the run with the same message as in the first pass.
                            if (testProviderGroup) {
                                var failedGroups = providerGroupStatus.Keys.Where(k => !providerGroupStatus[k]).ToList();

                                if (failedGroups.Count != 0) {
                                    ExceptionList.Add(new Exception(string.Format(Resources.TestNortaviovidersGroupLogError, string.Join(", ", failedGroups))));
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
            // Errors outside the per-provider handling, such as database or initialisation
            // failures, always fail the run.
            ExceptionList.Add(new Exception(string.Format(Resources.TestNortaviovidersLogError, ex.Message)));
        }

        // Completion is set only when the list is empty or holds nothing but warnings; otherwise
        // Result.Completed is left as it was.
        if (CheckWarningExceptions()) {
            Result.Completed = true;
        }
    }

        /// <summary>
        /// Возвращает признак выполнение теста в минимальном режиме
        /// </summary>
        /// <returns>Возвращает признак выполнение теста в минимальном режиме</returns>
        public override bool MinModeSupported() {
            // This test offers no reduced mode.
            return false;
        }

        /// <summary>
        /// Загрузка данных в представление/GUI
        /// </summary>
        public override void LoadData() {
            // Загружаем данные в контролы
            testDescriptionTextBox.Text = friendlyDescription;

            // Both scale lists hold the same four scales, and Days is preselected so that a new
            // configuration has a valid scale to save.
            timeScaleComboBox.Items.Add(TimeScale.Hours);
            timeScaleComboBox.Items.Add(TimeScale.Days);
            timeScaleComboBox.Items.Add(TimeScale.Months);
            timeScaleComboBox.Items.Add(TimeScale.Years);

            timeScaleComboBox.SelectedItem = TimeScale.Days;

            readonlyTimeScaleComboBox.Items.Add(TimeScale.Hours);
            readonlyTimeScaleComboBox.Items.Add(TimeScale.Days);
            readonlyTimeScaleComboBox.Items.Add(TimeScale.Months);
            readonlyTimeScaleComboBox.Items.Add(TimeScale.Years);

            readonlyTimeScaleComboBox.SelectedItem = TimeScale.Days;

            // Reads the stored configuration of the tree node that this panel belongs to.
            TestConfiguration testData =
                ((ITestNode)ParentFormView.ScopeNode).GetTestData();

            // An empty parameter set means the test was never saved; the controls keep their
            // defaults and the status says the settings can be saved.
            if (testData.TestParams.Count != 0) {
                bool testProviderGroup;
                if (TryGetBoolValueFromConfig(testData, ParamProvGroupStringName, out testProviderGroup)) {
                    testGrupsCheckBox.Checked = testProviderGroup;
                }

                bool masterKeyPeriod;
                // Setting this check box fires its handler, which enables and clears the delta
                // boxes, so it has to come before the delta texts are filled in below.
                if (TryGetBoolValueFromConfig(testData, ParamMaterKeyPeriodStringName, out masterKeyPeriod)) {
                    testMasterKeyPeriodCheckBox.Checked = masterKeyPeriod;
                }

                string warningDeltaStringValue;

                // Unlike the configuration constructor, a missing delta here leaves the box empty,
                // while a missing read-only delta shows 1.
                TryGetStringValueFromConfig(testData, DeltaParamStringName,
                    out warningDeltaStringValue, string.Empty);

                warningPeriodTestBox.Text = warningDeltaStringValue;

                string currentScaleAsString;

                TryGetStringValueFromConfig(
                    testData,
                    ScaleParamStringName,
                    out currentScaleAsString,
                    TimeScale.Days.ToString());

                // Selecting the parsed scale works because the combo items are the same scale
                // values added above.
                timeScaleComboBox.SelectedItem = TimeScale.GetTypeByName(currentScaleAsString);

                string readOnlyDeltaStringValue;

                TryGetStringValueFromConfig(testData, ReadOnlyDeltaParamStringName,
                    out readOnlyDeltaStringValue, "1");

                readOnlyWarningPeriodTestBox.Text = readOnlyDeltaStringValue;

                string readOnlyCurrentScaleAsString;

                TryGetStringValueFromConfig(
                    testData,
                    ReadOnlyScaleParamStringName,
                    out readOnlyCurrentScaleAsString,
                    TimeScale.Days.ToString());

                readonlyTimeScaleComboBox.SelectedItem = TimeScale.GetTypeByName(readOnlyCurrentScaleAsString);

                // Обновление строки статуса
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else {
                warningPeriodTestBox.Text = "";
                // Обновление строки статуса
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.CanSave);
            }
            // Заголовок теста
            testTypeLabel.Text = GetTestDisplayName();


            bool ignoreReadOnly;
            // Read whether or not other parameters exist; a missing key leaves the check box as it
            // is.
            if (TryGetBoolValueFromConfig(testData, IgnoreReadOnlyCheckBoxParamStringName, out ignoreReadOnly)) {
                ignoreReadOnlyCheckBox.Checked = ignoreReadOnly;
            }
        }
        #endregion

        /// <summary>
        /// Возвращает номер лицензии для теста
        /// </summary>
        /// <returns>Номер лицензии для теста</returns>
        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.CryptoCloudTests; 
        }

        /// <summary>
        /// Возвращает набор в котором содержиться тест
        /// </summary>
        /// <returns>Возвращает DssDependantTests</returns>
        public override TestSetType GetTestSet()
        {
            return TestSetType.DssDependantTests;
        }

        /// <summary>
        /// Получить имя, которое будет отображаться в дереве наборов тестов
        /// </summary>
        /// <returns>Возвращает имя теста</returns>
        public override string GetTestDisplayName()
        {
            return displayName;
        }

        /// <summary>
        /// Decides whether the run counts as completed: true when no problems were recorded,
        /// otherwise only if every entry is a WarningException.
        /// </summary>
        private bool CheckWarningExceptions() {
            if (ExceptionList.Count == 0) {
                return true;
            }

            return ExceptionList.All(e => e is WarningException);
        }

        #region Обработчики событий

        /// <summary>
        /// Builds a fresh TestConfiguration from the controls and hands it to the tree node;
        /// nothing is saved if either delta is invalid.
        /// </summary>
        private void SaveButtonClick(object sender, EventArgs e) {
            var testNode = (ITestNode)ParentFormView.ScopeNode;

            var testConfiguration = new TestConfiguration();
            testConfiguration.TestName = testNode.GetName();
            testConfiguration.TestType = GetConfigurationTypeName();

            testConfiguration.TestParams.Add(ParamProvGroupStringName, testGrupsCheckBox.Checked.ToString());
            testConfiguration.TestParams.Add(ParamMaterKeyPeriodStringName, testMasterKeyPeriodCheckBox.Checked.ToString());

            // Delta, scale and ignore flags are written only when master-key checking is on, which
            // matches the configuration constructor reading them only in that case.
            if (testMasterKeyPeriodCheckBox.Checked) {
                int intStringValue;
                // Same 1..MaximumDeltaValue rule that the configuration constructor enforces; for
                // example "0" or "1001" shows the error and returns before the status or the node
                // is updated.
                if (!int.TryParse(warningPeriodTestBox.Text, out intStringValue)
                    || intStringValue > MaximumDeltaValue
                    || intStringValue < 1) {
                    MessageBox.Show(string.Format(Resources.WrongDeltaValue, MaximumDeltaValue),
                        Resources.ErrorMessageBoxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                testConfiguration.TestParams.Add(DeltaParamStringName, warningPeriodTestBox.Text);
                // The scale is stored in its string form and parsed back with
                // TimeScale.GetTypeByName on load.
                testConfiguration.TestParams.Add(ScaleParamStringName, timeScaleComboBox.SelectedItem.ToString());

                if (!int.TryParse(readOnlyWarningPeriodTestBox.Text, out intStringValue)
                    || intStringValue > MaximumDeltaValue
                    || intStringValue < 1) {
                    MessageBox.Show(string.Format(Resources.WrongDeltaValue, MaximumDeltaValue),
                        Resources.ErrorMessageBoxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                testConfiguration.TestParams.Add(ReadOnlyDeltaParamStringName, readOnlyWarningPeriodTestBox.Text);
                testConfiguration.TestParams.Add(ReadOnlyScaleParamStringName, readonlyTimeScaleComboBox.SelectedItem.ToString());

                testConfiguration.TestParams.Add(IgnoreReadOnlyCheckBoxParamStringName, ignoreReadOnlyCheckBox.Checked.ToString());
            }

            // Обновление строки статуса
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            // Сохранение параметров теста в конфигурационный файл
            testNode.LoadTestData(testConfiguration);
        }

        /// <summary>
        /// Each change handler only marks the settings as edited in the status line; none of them
        /// saves.
        /// </summary>
        private void TestGrupsCheckBoxCheckedChanged(object sender, EventArgs e) {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Edited);
        }

        /// <summary>
        /// Enables or disables the master-key controls together with the check box before marking
        /// the settings as edited.
        /// </summary>
        private void TestMasterKeyPeriodCheckBoxCheckedChanged(object sender, EventArgs e) {
            ChangePrivateKeyOptionsAvailability(testMasterKeyPeriodCheckBox.Checked);
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Edited);
        }

        private void WarningPeriodTestBoxTextChanged(object sender, EventArgs e) {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Edited);
        }

        private void TimeScaleComboBoxSelectedIndexChanged(object sender, EventArgs e) {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Edited);
        }

        private void IgnoreReadOnlyCheckBoxCheckedChanged(object sender, EventArgs e) {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Edited);
        }
        #endregion

        /// <summary>
        /// Toggles all master-key options together and empties both delta boxes, so switching the
        /// check off and on again means the deltas must be entered again before saving.
        /// </summary>
        private void ChangePrivateKeyOptionsAvailability(bool availability) {
            timeScaleComboBox.Enabled = availability;
            warningPeriodTestBox.Text = string.Empty;
            warningPeriodTestBox.Enabled = availability;
            
            readonlyTimeScaleComboBox.Enabled = availability;
            readOnlyWarningPeriodTestBox.Text = string.Empty;
            readOnlyWarningPeriodTestBox.Enabled = availability;

            ignoreReadOnlyCheckBox.Enabled = availability;
        }
    }
}
