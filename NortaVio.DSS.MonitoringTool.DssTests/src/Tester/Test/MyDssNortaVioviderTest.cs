/*
 * Checks whether the configured crypto providers are available and, if asked, how soon their
 * master keys expire or become read-only; it is also the WinForms editor for these settings.
 * SaveButtonClick writes the checkbox and period values into a TestConfiguration under the string
 * keys below. The constructor reads them back, validates the periods and fills the count and scale
 * fields, which WarningDelta and ReadOnlyWarningDelta turn into TimeSpans. Test opens the provider
 * store through the registry connection string and calls TestProvider for each enabled provider.
 * If asked, it then acquires a CryptoAPI context on each key container and compares NotAfter with
 * the thresholds. Problems go into ExceptionList as errors or WarningException warnings, and the
 * run counts as completed when only warnings remain.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using NortaVio.DSS.Common.Cryptography;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Interfaces;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.Common.Cryptography.Managers;
using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MyDssServer.Service.NortaVioviders;
using NortaVio.DSS.MyDssServer.Service.Managers;
using NortaVio.DSS.PowerShell.MyDssServerInternal.NortaViovidersDb;
using Exception = System.Exception;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
    {
    /// <summary>
    /// Тест криптопровайдеров myDss.
    /// </summary>
    public class MyDssNortaVioviderTest : TestBase
        {
        #region Параметры теста

        /// <summary>
        /// Parameter keys under which SaveButtonClick stores values in TestParams and the
        /// constructor and LoadData read them back; a saved configuration is no longer found under
        /// a renamed key.
        /// </summary>
        private const string DeltaParamStringName = "delta";
        private const string ScaleParamStringName = "scale";
        private const string ReadOnlyDeltaParamStringName = "readOnlyDelta";
        private const string ReadOnlyScaleParamStringName = "readOnlyScale";

        private const string ParamProvGroupStringName = "TestNortaVioviderGroup";
        private const string ParamMaterKeyPeriodStringName = "TestMaterKeyPeriod";
        private const string IgnoreReadOnlyCheckBoxParamStringName = "IgnoreReadOnly";

        /// <summary>
        /// Upper bound for both warning periods, checked on save and in the constructor; the lower
        /// bound is 1. With the Years scale, 1000 becomes 365000 days.
        /// </summary>
        private const int MaximumDeltaValue = 1000;

        /// <summary>
        /// Set once in the constructor from the saved parameters and read by Test to decide which
        /// passes and which error rules apply.
        /// </summary>
        private readonly bool testProviderGroup;
        private readonly bool testMasterKeyPeriod;

        /// <summary>
        /// The period counts and the ignore flag are filled only when the master key check is
        /// enabled; otherwise they stay at 0 and false.
        /// </summary>
        protected int WarningDeltaIntValue;
        protected int ReadOnlyWarningDeltaIntValue;
        protected bool IgnoreReadOnly;

        private Button saveButton;
        private Label statusLabel;
        private TextBox testDescriptionTextBox;
        private Label testTypeLabel;

        private CheckBox testGrupsCheckBox;
        private CheckBox testMasterKeyPeriodCheckBox;
        private ComboBox timeScaleComboBox;
        private Label warningPeriodLabel;
        private TextBox warningPeriodTestBox;
        private GroupBox testDescriptionGroupBox;
        private Label readOnlyWarningLabel;
        private ComboBox readonlyTimeScaleComboBox;
        private TextBox readOnlyWarningPeriodTestBox;
        private CheckBox ignoreReadOnlyCheckBox;
        #endregion

        #region Свойства

        /// <summary>
        /// Converts the master key warning count into a TimeSpan by CurrentScale: a month counts as
        /// 30 days and a year as 365, so 3 Months gives 90 days and 2 Years gives 730. Any other
        /// scale value throws. If the master key check was off at construction, the count is 0 and
        /// the span is zero.
        /// </summary>
        protected TimeSpan WarningDelta
            {
            get
                {
                if (CurrentScale == TimeScale.Hours)
                    {
                    return new TimeSpan( WarningDeltaIntValue, 0, 0);
                    }
                if (CurrentScale == TimeScale.Days)
                    {
                    return new TimeSpan( WarningDeltaIntValue, 0, 0, 0);
                    }
                if (CurrentScale == TimeScale.Months)
                    {
                    return new TimeSpan( WarningDeltaIntValue * 30, 0, 0, 0);
                    }
                if (CurrentScale == TimeScale.Years)
                    {
                    return new TimeSpan( WarningDeltaIntValue * 365, 0, 0, 0);
                    }

                throw new ArgumentNullException( "CurrentScale");
                }
            }


        /// <summary>
        /// The same conversion for the read-only warning period, driven by ReadOnlyCurrentScale and
        /// ReadOnlyWarningDeltaIntValue; for example, 1 Months becomes 30 days.
        /// </summary>
        protected TimeSpan ReadOnlyWarningDelta
            {
            get
                {
                if (ReadOnlyCurrentScale == TimeScale.Hours)
                    {
                    return new TimeSpan( ReadOnlyWarningDeltaIntValue, 0, 0);
                    }
                if (ReadOnlyCurrentScale == TimeScale.Days)
                    {
                    return new TimeSpan( ReadOnlyWarningDeltaIntValue, 0, 0, 0);
                    }
                if (ReadOnlyCurrentScale == TimeScale.Months)
                    {
                    return new TimeSpan( ReadOnlyWarningDeltaIntValue * 30, 0, 0, 0);
                    }
                if (ReadOnlyCurrentScale == TimeScale.Years)
                    {
                    return new TimeSpan( ReadOnlyWarningDeltaIntValue * 365, 0, 0, 0);
                    }

                throw new ArgumentNullException( "ReadOnlyCurrentScale");
                }
            }

        /// <summary>
        /// The display name is returned by GetTestDisplayName and shown in testTypeLabel; the
        /// description fills the read-only description box in LoadData.
        /// </summary>
        private readonly string displayName = "Тест криптопровайдеров myDss";
        private readonly string friendlyDescription = 
            Resources.MyDssNortaVioviderAvailiabilityTestDescription;
        #endregion

        #region Поля

        /// <summary>
        /// Scales used by the two warning properties; they stay Days unless the constructor reads
        /// another saved name.
        /// </summary>
        protected TimeScale CurrentScale = TimeScale.Days;
        protected TimeScale ReadOnlyCurrentScale = TimeScale.Days;
        #endregion

        #region Конструкторы

        public MyDssNortaVioviderTest(TestContainerConfiguration configSettings,
            TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
            {
            // Сформируем параметры теста из сохраненных.
            TryGetBoolValueFromConfig(testConfiguration, ParamProvGroupStringName,
                out testProviderGroup, false);

            TryGetBoolValueFromConfig(testConfiguration, ParamMaterKeyPeriodStringName,
                out testMasterKeyPeriod, false);

            // Periods are parsed and validated only when the master key check is enabled;
            // otherwise the counts stay 0, the scales stay Days and Test never reads them.
            if (testMasterKeyPeriod)
                {
                string deltaString;
                TryGetStringValueFromConfig(testConfiguration, DeltaParamStringName,
                    out deltaString, "1");

                // A missing value falls back to "1". Non-numeric text or a value outside
                // 1..MaximumDeltaValue stops construction with an ArgumentException that names the
                // parameter.
                if (!int.TryParse(deltaString, out WarningDeltaIntValue)
                    || WarningDeltaIntValue > MaximumDeltaValue
                    || WarningDeltaIntValue < 1)
                    {
                    throw new ArgumentException(string.Format(
                        Resources.ParamIsNotValidIntError, DeltaParamStringName));
                    }

                string scaleString;
                TryGetStringValueFromConfig(testConfiguration, ScaleParamStringName,
                    out scaleString, TimeScale.Days.ToString());
                // The scale is stored by name and resolved through TimeScale.GetTypeByName; the
                // fallback is the name of Days.
                CurrentScale = TimeScale.GetTypeByName(scaleString);


                string readOnlyDeltaString;
                TryGetStringValueFromConfig(testConfiguration, ReadOnlyDeltaParamStringName,
                    out readOnlyDeltaString, "1");

                // Same validation for the read-only period: whole numbers 1..1000 only, otherwise
                // construction fails.
                if (!int.TryParse(readOnlyDeltaString, out ReadOnlyWarningDeltaIntValue)
                    || ReadOnlyWarningDeltaIntValue > MaximumDeltaValue
                    || ReadOnlyWarningDeltaIntValue < 1)
                    {
                    throw new ArgumentException(string.Format(
                        Resources.ParamIsNotValidIntError, ReadOnlyDeltaParamStringName));
                    }

                string readOnlyScaleString;
                TryGetStringValueFromConfig(testConfiguration, ReadOnlyScaleParamStringName,
                    out readOnlyScaleString, TimeScale.Days.ToString());
                // The ignore flag is read only inside this branch, so it is false whenever the
                // master key check is off.
                TryGetBoolValueFromConfig(testConfiguration, IgnoreReadOnlyCheckBoxParamStringName,
                    out IgnoreReadOnly, false);
                ReadOnlyCurrentScale = TimeScale.GetTypeByName(readOnlyScaleString);
                }
            }

        // Для дизайнера.
        public MyDssNortaVioviderTest()
            {
            // Builds the editor controls that LoadData, SaveButtonClick and the change handlers
            // work with.
            InitializeComponent();
            } 
        #endregion

        /// <summary>
        /// No preparation is needed; all the work happens in Test.
        /// </summary>
        public override void Init()
            {
            }

        /// <summary>
        /// Records every problem in ExceptionList instead of letting it escape. Only an exception
        /// outside the per-provider try blocks (registry, store, manager or provider
        /// initialisation) ends the run early, and the outer catch logs it as an error.
        /// </summary>
        public override void Test()
            {
            try
                {
                string siteId;
                if (!ContainerSettings.ContainerParams.TryGetValue( "SiteId", out siteId))
                    {
                    // Стандартный идентификатор сайта.
                    siteId = "1";
                    }

                // The registry manager supplies the connection string for the provider database;
                // the using blocks dispose the manager and then the store.
                var serviceRegistryManager = new ServiceRegistryManager();
                serviceRegistryManager.Init( siteId, ContainerSettings.ContainerParams.GetStringValue( "myDssAppName"), false);
                using (var providerStore =
                    new MyDssServerNortaViovidersStore( new NortaVioviderDb( serviceRegistryManager.ConnectionString)))
                    {
                    using (var providerManager =
                        new DssNortaVioviderManager( providerStore, null))
                        {
                        // Maps each provider group to whether at least one of its enabled
                        // providers has passed; the first pass fills it only when group testing is
                        // on.
                        var providerGroupStatus = new Dictionary<Guid, bool>();
                        foreach (NortaVioviderDescription provider in
                            providerManager.NortaVioviderDescriptions)
                            {
                            try
                                {
                                // Disabled providers are skipped and count neither for nor against
                                // their group.
                                if (!provider.IsEnabled)
                                    {
                                    continue;
                                    }

                                // Проверим доступность СКЗИ.
                                Exception testException;
                                // TestProvider reports failure through its out parameter;
                                // rethrowing it lets the catch below record it like any other
                                // exception.
                                if (!providerManager.TestProvider( provider.ID, out testException))
                                    {
                                    throw testException;
                                    }

                                if (testProviderGroup)
                                    {
                                    // A success always sets the group to true, even if an earlier
                                    // provider in the same group failed.
                                    if (!providerGroupStatus.ContainsKey( provider.GroupID))
                                        {
                                        providerGroupStatus.Add( provider.GroupID, true);
                                        }
                                    else
                                        {
                                        providerGroupStatus[provider.GroupID] = true;
                                        }
                                    }
                                }
                            catch (Exception e)
                                {
                                // Without group testing, each failed provider is an error. With
                                // it, the failure is only a warning, and the group is added as
                                // false only if it has no entry yet, so a passed group stays
                                // passed. For example, if a group's providers fail and then pass,
                                // its entry goes false and then true.
                                if (!testProviderGroup)
                                    {
                                    ExceptionList.Add( new Exception(
                                        string.Format( Resources.TestNortaviovidersLogError, e.Message)));
                                    }
                                else
                                    {
                                    if (!providerGroupStatus.ContainsKey( provider.GroupID))
                                        {
                                        providerGroupStatus.Add( provider.GroupID, false);
                                        }

                                    ExceptionList.Add( new WarningException(
                                        string.Format( Resources.TestNortaviovidersLogError, e.Message)));
                                    }
                                }
                            }

                        // Groups still false here had no passing provider; they are joined by Guid
                        // into one error.
                        if (testProviderGroup)
                            {
                            List<Guid> failedGroups = providerGroupStatus.Keys
                                .Where( k => !providerGroupStatus[k])
                                .ToList();

                            if (failedGroups.Count != 0)
                                {
                                ExceptionList.Add( new Exception(
                                        string.Format( Resources.TestNortaviovidersGroupLogError,
                                            string.Join( ", ", failedGroups))));
                                }
                            }

                        // The second pass runs only when master key periods are checked, and
                        // groups that passed the availability check must pass again here.
                        if (testMasterKeyPeriod)
                            {
                            // Сбросим статусы групп перед проверкой мастер ключей.
                            providerGroupStatus.Keys
                                .ToList()
                                .ForEach( k => providerGroupStatus[k] = false);

                            // Initialises all providers in parallel before their objects are
                            // fetched below. A false result throws to the outer catch, which skips
                            // this whole pass, including its group summary.
                            if (!providerManager.InitializeNortaVioviders(initParallel: true))
                                {
                                throw new Exception( Resources.NortaVioviderCollectionInitError);
                                }


                            foreach (NortaVioviderDescription provider in
                                providerManager.NortaVioviderDescriptions)
                                {
                                try
                                    {
                                    if (!provider.IsEnabled)
                                        {
                                        continue;
                                        }

                                    // The provider object supplies the container name, provider
                                    // name and type used to open its key container through
                                    // CryptoAPI.
                                    IDSSCryptProvider providerObj =
                                        providerManager.GetProviderObject( provider.ID);
                                    SafeCryptProviderHandle hProvSrc;
                                    // CRYPT_SILENT | CRYPT_MACHINE_KEYSET.
                                    if (!NativeMethods.CryptAcquireContext(
                                        out hProvSrc, providerObj.ContainerName,
                                        providerObj.Name, providerObj.Type,
                                        96u))
                                        {
                                        // The Win32 error from the failed acquire is kept as the
                                        // inner exception; the outer message is formatted with
                                        // empty detail.
                                        var e = new CryptographicException( Marshal.GetLastWin32Error());
                                        throw new Exception(
                                            string.Format( Resources.TestNortaviovidersLogError, string.Empty), e);
                                        }

                                    // The handle is released whether the checks finish or throw.
                                    using (hProvSrc)
                                        {
                                        PrivateKeyUsagePeriod keyUsagePeriod =
                                            NativeMethods.GetKeyLifeTime( hProvSrc);

                                        // A key with no lifetime, or with no NotAfter, skips every
                                        // period check, and the provider counts as passed.
                                        if (keyUsagePeriod != null
                                            && keyUsagePeriod.HasNotAfter)
                                            {
                                            DateTime notAfter = keyUsagePeriod.NotAfter.Value;
                                            // Order matters here. An already expired key is a
                                            // plain Exception: the general catch records it as an
                                            // error, or as a warning with group testing on. Its
                                            // group is not marked passed.
                                            if (notAfter.CompareTo( DateTime.Now) < 0)
                                                {
                                                throw new Exception(
                                                    string.Format( Resources.TestNortaviovidersLogError,
                                                        string.Format( Resources.NortaVioviderMasterKeyExpiredError,
                                                            providerObj.ContainerName,
                                                            providerObj.Name,
                                                            notAfter)));
                                                }

                                            // Example: with a warning period of 30 days and
                                            // NotAfter 20 days away, the key is still valid but
                                            // inside the window. Its group is marked passed and a
                                            // warning is thrown, so the read-only checks below are
                                            // skipped for this provider.
                                            if (notAfter.CompareTo( DateTime.Now + WarningDelta) < 0)
                                                {
                                                if (testProviderGroup)
                                                    {
                                                    providerGroupStatus[provider.GroupID] = true;
                                                    }

                                                throw
                                                new WarningException(
                                                    string.Format( Resources.TestNortaviovidersLogError,
                                                        string.Format(
                                                            Resources.NortaVioviderMasterKeyExpiredAt,
                                                            providerObj.ContainerName,
                                                            providerObj.Name,
                                                            WarningDeltaIntValue, CurrentScale)));
                                                }

                                            // Проверка Read-Only.
                                            string readOnlyValue;
                                            int readOnlyDays;

                                            // The read-only check runs only if the provider
                                            // settings hold a ReadOnlyProvider value that parses
                                            // as an integer, used as a number of months before
                                            // NotAfter.
                                            if (provider.Settings.TryGetValue(
                                                NortaVioviderParam.ReadOnlyProvider, out readOnlyValue)
                                                && int.TryParse( readOnlyValue, out readOnlyDays))
                                                {
                                                // Example: with NotAfter 10 months away, a setting
                                                // of 12 puts the read-only date 2 months in the
                                                // past. A setting of 6 puts it 4 months ahead, which
                                                // warns only if the read-only warning period reaches
                                                // past those 4 months.
                                                DateTime readOnlySpan = notAfter.AddMonths( -1 * readOnlyDays);

                                                if (readOnlySpan.CompareTo(DateTime.Now + ReadOnlyWarningDelta) < 0)
                                                    {
                                                    if (testProviderGroup)
                                                        {
                                                        providerGroupStatus[provider.GroupID] = true;
                                                        }

                                                    bool isReadOnly = false;

                                                    // A date already passed means the key is read-only.
                                                    // It warns unless IgnoreReadOnly is set; then
                                                    // nothing is thrown and the provider falls through
                                                    // as passed. A date still ahead but inside the
                                                    // window always warns.
                                                    if (readOnlySpan.CompareTo(DateTime.Now) < 0)
                                                        {
                                                        isReadOnly = true;
                                                        if (!IgnoreReadOnly)
                                                            {
                                                            throw
                                                            new WarningException(
                                                                string.Format( Resources.TestNortaviovidersLogError,
                                                                    string.Format(
                                                                        Resources.NortaVioviderMasterKeyReadOnlyExpired,
                                                                        providerObj.ContainerName,
                                                                        providerObj.ID)));
                                                            }
                                                        }

                                                    if (!isReadOnly)
                                                        {
                                                        throw
                                                        new WarningException(
                                                            string.Format( Resources.TestNortaviovidersLogError,
                                                                string.Format(
                                                                    Resources.NortaVioviderMasterKeyReadOnlyExpiredAt,
                                                                    providerObj.ContainerName,
                                                                    providerObj.ID,
                                                                    ReadOnlyWarningDeltaIntValue,
                                                                    ReadOnlyCurrentScale)));
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    // Reached only when no check threw or a read-only key was
                                    // ignored; the indexer adds the group if it has no entry yet.
                                    providerGroupStatus[provider.GroupID] = true;
                                    }
                                catch (WarningException e)
                                    {
                                    // Это предупреждение.
                                    ExceptionList.Add( new WarningException(
                                        string.Format( Resources.TestNortaviovidersLogError, e.Message)));
                                    }
                                catch (Exception e)
                                    {
                                    // Из-за кэширования, мастер ключ может действительно не прочтиться.
                                    if (!testProviderGroup)
                                        {
                                        // Same split as the availability pass: an error per
                                        // provider without group testing, a warning with it, and
                                        // the summary below gives the group verdict.
                                        ExceptionList.Add( new Exception(
                                            string.Format( Resources.TestNortaviovidersLogError, e.Message)));
                                        }
                                    else
                                        {
                                        ExceptionList.Add( new WarningException(
                                            string.Format( Resources.TestNortaviovidersLogError, e.Message)));
                                        }
                                    }
                                }

                            // A group fails this pass only if none of its enabled providers passed
                            // or stopped at a warning threshold, since both of those mark it true.
                            if (testProviderGroup)
                                {
                                List<Guid> failedGroups = providerGroupStatus.Keys
                                    .Where( k => !providerGroupStatus[k])
                                    .ToList();

                                if (failedGroups.Count != 0)
                                    {
                                    ExceptionList.Add( new Exception(
                                            string.Format( Resources.TestNortaviovidersGroupLogError,
                                                string.Join( ", ", failedGroups))));
                                    }
                                }
                            }
                        }
                    }
                }
            catch (Exception e)
                {
                // Failures outside the per-provider blocks are always errors, so the run is not
                // marked completed.
                ExceptionList.Add( new Exception(
                    string.Format( Resources.TestNortaviovidersLogError, e.Message)));
                }


            // Completed is set only when nothing was recorded or only warnings were; otherwise it
            // is left unchanged.
            if (CheckWarningExceptions())
                {
                Result.Completed = true;
                }
            }

        /// <summary>
        /// This test does not support the minimal mode.
        /// </summary>
        public override bool MinModeSupported()
            {
            return false;
            }

        /// <summary>
        /// Fills the editor from the test node's saved configuration. The scale lists are filled
        /// first so that saved scales can be selected in them.
        /// </summary>
        public override void LoadData()
            {
            testDescriptionTextBox.Text = friendlyDescription;

            timeScaleComboBox.Items.Add( TimeScale.Hours);
            timeScaleComboBox.Items.Add( TimeScale.Days);
            timeScaleComboBox.Items.Add( TimeScale.Months);
            timeScaleComboBox.Items.Add( TimeScale.Years);
            timeScaleComboBox.SelectedItem = TimeScale.Days;

            readonlyTimeScaleComboBox.Items.Add( TimeScale.Hours);
            readonlyTimeScaleComboBox.Items.Add( TimeScale.Days);
            readonlyTimeScaleComboBox.Items.Add( TimeScale.Months);
            readonlyTimeScaleComboBox.Items.Add( TimeScale.Years);
            readonlyTimeScaleComboBox.SelectedItem = TimeScale.Days;

            // ParentFormView.ScopeNode must be an ITestNode. An empty parameter set means the test
            // was never saved, and the editor then shows NotConfigured.
            TestConfiguration testCfg = ((ITestNode) ParentFormView.ScopeNode).GetTestData();
            if (testCfg.TestParams.Count != 0)
                {
                bool issueStartValueChecked;
                if (TryGetBoolValueFromConfig( testCfg,
                    ParamProvGroupStringName, out issueStartValueChecked, false))
                    {
                    // Each control change here fires a handler that sets the status to NotSaved;
                    // the Correct status written at the end overrides it.
                    testGrupsCheckBox.Checked = issueStartValueChecked;
                    }

                bool issueValidityPeriodValueChecked;
                if (TryGetBoolValueFromConfig( testCfg,
                    ParamMaterKeyPeriodStringName, out issueValidityPeriodValueChecked, false))
                    {
                    // Changing this checkbox fires its handler, which enables the period controls
                    // and clears both period boxes, so it must run before the saved periods are
                    // written into them.
                    testMasterKeyPeriodCheckBox.Checked = issueValidityPeriodValueChecked;
                    }

                string valueString;
                // A missing delta shows as an empty box here, while a missing read-only delta
                // below falls back to "1".
                TryGetStringValueFromConfig(testCfg, DeltaParamStringName,
                    out valueString, string.Empty);
                warningPeriodTestBox.Text = valueString;

                string timeScaleString;
                TryGetStringValueFromConfig( testCfg, ScaleParamStringName,
                    out timeScaleString, TimeScale.Days.ToString());
                timeScaleComboBox.SelectedItem = TimeScale.GetTypeByName( timeScaleString);

                string readOnlyValueString;
                TryGetStringValueFromConfig( testCfg, ReadOnlyDeltaParamStringName,
                    out readOnlyValueString, "1");
                readOnlyWarningPeriodTestBox.Text = readOnlyValueString;

                string readOnlyTimeScaleString;
                TryGetStringValueFromConfig( testCfg, ReadOnlyScaleParamStringName,
                    out readOnlyTimeScaleString, TimeScale.Days.ToString());
                readonlyTimeScaleComboBox.SelectedItem = TimeScale.GetTypeByName( readOnlyTimeScaleString);

                bool ignoreReadOnlyChecked;
                if (TryGetBoolValueFromConfig( testCfg,
                    IgnoreReadOnlyCheckBoxParamStringName, out ignoreReadOnlyChecked, false))
                    {
                    ignoreReadOnlyCheckBox.Checked = ignoreReadOnlyChecked;
                    }

                // Нет схемы - нет валидации.
                statusLabel.Text = UpdateParamsStatus( ParamStateEnum.Correct);
                }
            else
                {
                // A never-saved test starts with an empty warning period box.
                warningPeriodTestBox.Text = "";

                statusLabel.Text = UpdateParamsStatus( ParamStateEnum.NotConfigured);
                }

            testTypeLabel.Text = GetTestDisplayName();
            }

        /// <summary>
        /// The licence type, test set and display name are fixed values used to classify and show
        /// this test.
        /// </summary>
        public override LicenceTestType GetLicence()
            {
            return LicenceTestType.Manager;
            }

        public override TestSetType GetTestSet()
            {
            return TestSetType.Resources;
            }

        public override string GetTestDisplayName()
            {
            return displayName;
            }

        /// <summary>
        /// Returns true when nothing was recorded or every item is a WarningException; a single
        /// plain Exception makes it false.
        /// </summary>
        private bool CheckWarningExceptions()
            {
            // Нет ошибок. 
            if (ExceptionList.Count == 0)
                {
                return true;
                }

            // Только предупреждения.
            if (ExceptionList.All( e => e is WarningException))
                {
                return true;
                }

            // Есть ошибки. 
            return false;
            }

        #region Designer

        /// <summary>
        /// Builds the editor layout. The period boxes, both scale lists and the ignore checkbox
        /// start disabled and are enabled only through the master key checkbox handler.
        /// </summary>
        private void InitializeComponent()
            {
            statusLabel = new Label();
            saveButton = new Button();
            testTypeLabel = new Label();
            testDescriptionTextBox = new TextBox();
            testGrupsCheckBox = new CheckBox();
            testMasterKeyPeriodCheckBox = new CheckBox();
            timeScaleComboBox = new ComboBox();
            warningPeriodLabel = new Label();
            warningPeriodTestBox = new TextBox();
            testDescriptionGroupBox = new GroupBox();
            readOnlyWarningLabel = new Label();
            readonlyTimeScaleComboBox = new ComboBox();
            readOnlyWarningPeriodTestBox = new TextBox();
            ignoreReadOnlyCheckBox = new CheckBox();
            testDescriptionGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // statusLabel
            // 
            statusLabel.AutoSize = true;
            statusLabel.Location = new Point( 23, 337);
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new Size( 40, 13);
            statusLabel.TabIndex = 9;
            statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            saveButton.Location = new Point( 289, 332);
            saveButton.Name = "saveButton";
            saveButton.Size = new Size( 75, 23);
            saveButton.TabIndex = 8;
            saveButton.Text = "Сохранить";
            saveButton.UseVisualStyleBackColor = true;
            saveButton.Click += SaveButtonClick;
            // 
            // testTypeLabel
            // 
            testTypeLabel.AutoSize = true;
            testTypeLabel.Font = new Font( "Microsoft Sans Serif", 8.25F,
                FontStyle.Bold, GraphicsUnit.Point, 204);
            testTypeLabel.Location = new Point( 17, 10);
            testTypeLabel.Name = "testTypeLabel";
            testTypeLabel.Size = new Size( 27, 13);
            testTypeLabel.TabIndex = 7;
            testTypeLabel.Text = "тип";
            // 
            // testDescriptionTextBox
            // 
            testDescriptionTextBox.BorderStyle = BorderStyle.None;
            testDescriptionTextBox.Location = new Point( 6, 19);
            testDescriptionTextBox.Multiline = true;
            testDescriptionTextBox.Name = "testDescriptionTextBox";
            testDescriptionTextBox.ReadOnly = true;
            testDescriptionTextBox.Size = new Size( 414, 98);
            testDescriptionTextBox.TabIndex = 13;
            // 
            // testGrupsCheckBox
            // 
            testGrupsCheckBox.AutoSize = true;
            testGrupsCheckBox.Location = new Point( 20, 170);
            testGrupsCheckBox.Name = "testGrupsCheckBox";
            testGrupsCheckBox.Size = new Size( 234, 17);
            testGrupsCheckBox.TabIndex = 14;
            testGrupsCheckBox.Text = "Тестировать группы криптопровайдеров";
            testGrupsCheckBox.UseVisualStyleBackColor = true;
            testGrupsCheckBox.CheckedChanged += TestGrupsCheckBoxCheckedChanged;
            // 
            // testMasterKeyPeriodCheckBox
            // 
            testMasterKeyPeriodCheckBox.AutoSize = true;
            testMasterKeyPeriodCheckBox.Location = new Point( 20, 193);
            testMasterKeyPeriodCheckBox.Name = "testMasterKeyPeriodCheckBox";
            testMasterKeyPeriodCheckBox.Size = new Size( 255, 17);
            testMasterKeyPeriodCheckBox.TabIndex = 15;
            testMasterKeyPeriodCheckBox.Text = "Тестировать период действия Мастер ключа";
            testMasterKeyPeriodCheckBox.UseVisualStyleBackColor = true;
            testMasterKeyPeriodCheckBox.CheckedChanged += TestMasterKeyPeriodCheckBoxCheckedChanged;
            // 
            // timeScaleComboBox
            // 
            timeScaleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            timeScaleComboBox.Enabled = false;
            timeScaleComboBox.FormattingEnabled = true;
            timeScaleComboBox.Location = new Point( 103, 234);
            timeScaleComboBox.Name = "timeScaleComboBox";
            timeScaleComboBox.Size = new Size( 89, 21);
            timeScaleComboBox.TabIndex = 18;
            timeScaleComboBox.SelectedIndexChanged += TimeScaleComboBoxSelectedIndexChanged;
            // 
            // warningPeriodLabel
            // 
            warningPeriodLabel.AutoSize = true;
            warningPeriodLabel.Location = new Point( 19, 219);
            warningPeriodLabel.Name = "warningPeriodLabel";
            warningPeriodLabel.Size = new Size( 143, 13);
            warningPeriodLabel.TabIndex = 17;
            warningPeriodLabel.Text = "Сообщать об истечении за";
            // 
            // warningPeriodTestBox
            // 
            warningPeriodTestBox.Enabled = false;
            warningPeriodTestBox.Location = new Point( 20, 235);
            warningPeriodTestBox.Name = "warningPeriodTestBox";
            warningPeriodTestBox.Size = new Size( 75, 20);
            warningPeriodTestBox.TabIndex = 16;
            warningPeriodTestBox.TextChanged += WarningPeriodTestBoxTextChanged;
            // 
            // testDescriptionGroupBox
            // 
            testDescriptionGroupBox.Controls.Add( testDescriptionTextBox);
            testDescriptionGroupBox.Location = new Point( 20, 40);
            testDescriptionGroupBox.Name = "testDescriptionGroupBox";
            testDescriptionGroupBox.Size = new Size( 426, 123);
            testDescriptionGroupBox.TabIndex = 19;
            testDescriptionGroupBox.TabStop = false;
            testDescriptionGroupBox.Text = "Описание";
            // 
            // readOnlyWarningLabel
            // 
            readOnlyWarningLabel.AutoSize = true;
            readOnlyWarningLabel.Location = new Point( 19, 264);
            readOnlyWarningLabel.Name = "readOnlyWarningLabel";
            readOnlyWarningLabel.Size = new Size( 230, 13);
            readOnlyWarningLabel.TabIndex = 25;
            readOnlyWarningLabel.Text = "Сообщать о переходе в статус Read-Only за";
            // 
            // readonlyTimeScaleComboBox
            // 
            readonlyTimeScaleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            readonlyTimeScaleComboBox.Enabled = false;
            readonlyTimeScaleComboBox.FormattingEnabled = true;
            readonlyTimeScaleComboBox.Location = new Point( 103, 280);
            readonlyTimeScaleComboBox.Name = "readonlyTimeScaleComboBox";
            readonlyTimeScaleComboBox.Size = new Size( 89, 21);
            readonlyTimeScaleComboBox.TabIndex = 24;
            // 
            // readOnlyWarningPeriodTestBox
            // 
            readOnlyWarningPeriodTestBox.Enabled = false;
            readOnlyWarningPeriodTestBox.Location = new Point( 20, 280);
            readOnlyWarningPeriodTestBox.Name = "readOnlyWarningPeriodTestBox";
            readOnlyWarningPeriodTestBox.Size = new Size( 75, 20);
            readOnlyWarningPeriodTestBox.TabIndex = 23;
            // 
            // ignoreReadOnlyCheckBox
            // 
            ignoreReadOnlyCheckBox.AutoSize = true;
            ignoreReadOnlyCheckBox.Enabled = false;
            ignoreReadOnlyCheckBox.Location = new Point( 20, 307);
            ignoreReadOnlyCheckBox.Name = "ignoreReadOnlyCheckBox";
            ignoreReadOnlyCheckBox.Size = new Size( 240, 17);
            ignoreReadOnlyCheckBox.TabIndex = 26;
            ignoreReadOnlyCheckBox.Text = "Не сообщать о переведённых в Read-Only";
            ignoreReadOnlyCheckBox.UseVisualStyleBackColor = true;
            ignoreReadOnlyCheckBox.CheckedChanged += IgnoreReadOnlyCheckBoxCheckedChanged;
            // 
            // StsNortaVioviderTest
            // 
            Controls.Add( ignoreReadOnlyCheckBox);
            Controls.Add( readOnlyWarningLabel);
            Controls.Add( readonlyTimeScaleComboBox);
            Controls.Add( readOnlyWarningPeriodTestBox);
            Controls.Add( testDescriptionGroupBox);
            Controls.Add( timeScaleComboBox);
            Controls.Add( warningPeriodLabel);
            Controls.Add( warningPeriodTestBox);
            Controls.Add( testMasterKeyPeriodCheckBox);
            Controls.Add( testGrupsCheckBox);
            Controls.Add( statusLabel);
            Controls.Add( saveButton);
            Controls.Add( testTypeLabel);
            Name = "StsNortaVioviderTest";
            Size = new Size( 560, 368);
            testDescriptionGroupBox.ResumeLayout( false);
            testDescriptionGroupBox.PerformLayout();
            ResumeLayout( false);
            PerformLayout();
            }

        /// <summary>
        /// Builds a new configuration from the controls and hands it to the test node. Nothing is
        /// kept from the previous one, so the period keys are absent whenever the master key check
        /// is off.
        /// </summary>
        private void SaveButtonClick( object sender, EventArgs e)
            {
            ITestNode testNode = (ITestNode) ParentFormView.ScopeNode;

            var cfg = new TestConfiguration();
            cfg.TestName = testNode.GetName();
            cfg.TestType = GetConfigurationTypeName();
            cfg.TestParams.Add( ParamProvGroupStringName, testGrupsCheckBox.Checked.ToString());
            cfg.TestParams.Add( ParamMaterKeyPeriodStringName,
                testMasterKeyPeriodCheckBox.Checked.ToString());

            // Both periods must be whole numbers from 1 to MaximumDeltaValue, the same range the
            // constructor enforces. A bad value shows a message box and returns before saving,
            // leaving the status text unchanged.
            if (testMasterKeyPeriodCheckBox.Checked)
                {
                int deltaInt;
                if (!int.TryParse( warningPeriodTestBox.Text, out deltaInt)
                    || deltaInt > MaximumDeltaValue
                    || deltaInt < 1)
                    {
                    MessageBox.Show(
                        string.Format( Resources.WrongDeltaValue, MaximumDeltaValue),
                        Resources.ErrorMessageBoxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                    }

                cfg.TestParams.Add( DeltaParamStringName, warningPeriodTestBox.Text);
                // Scales are saved as the selected item's ToString text, which the constructor and
                // LoadData turn back into a scale with TimeScale.GetTypeByName.
                cfg.TestParams.Add( ScaleParamStringName, timeScaleComboBox.SelectedItem.ToString());

                int readOnlyDeltaInt;
                if (!int.TryParse( readOnlyWarningPeriodTestBox.Text, out readOnlyDeltaInt)
                    || readOnlyDeltaInt > MaximumDeltaValue
                    || readOnlyDeltaInt < 1)
                    {
                    MessageBox.Show(
                        string.Format( Resources.WrongDeltaValue, MaximumDeltaValue),
                        Resources.ErrorMessageBoxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                    }

                cfg.TestParams.Add( ReadOnlyDeltaParamStringName, readOnlyWarningPeriodTestBox.Text);
                cfg.TestParams.Add( ReadOnlyScaleParamStringName, readonlyTimeScaleComboBox.SelectedItem.ToString());
                cfg.TestParams.Add( IgnoreReadOnlyCheckBoxParamStringName, ignoreReadOnlyCheckBox.Checked.ToString());
                }

            // The status is set to Saved before LoadTestData passes the new configuration to the
            // node.
            statusLabel.Text = UpdateParamsStatus( ParamStateEnum.Saved);

            testNode.LoadTestData( cfg);
            }

        private void TestGrupsCheckBoxCheckedChanged( object sender, EventArgs e)
            {
            // Any change to a saved setting marks the editor as NotSaved until the save button is
            // used.
            statusLabel.Text = UpdateParamsStatus( ParamStateEnum.NotSaved);
            }

        private void TestMasterKeyPeriodCheckBoxCheckedChanged( object sender, EventArgs e)
            {
            // Toggling the master key check enables or disables the period controls and clears
            // both period boxes, so turning it back on means entering the periods again.
            ChangePrivateKeyOptionsAvailability( testMasterKeyPeriodCheckBox.Checked);
            statusLabel.Text = UpdateParamsStatus( ParamStateEnum.NotSaved);
            }

        private void WarningPeriodTestBoxTextChanged( object sender, EventArgs e)
            {
            statusLabel.Text = UpdateParamsStatus( ParamStateEnum.NotSaved);
            }

        private void TimeScaleComboBoxSelectedIndexChanged( object sender, EventArgs e)
            {
            statusLabel.Text = UpdateParamsStatus( ParamStateEnum.NotSaved);
            }

        private void IgnoreReadOnlyCheckBoxCheckedChanged( object sender, EventArgs e)
            {
            statusLabel.Text = UpdateParamsStatus( ParamStateEnum.NotSaved);
            }

        /// <summary>
        /// Clears both period texts on every call, whether enabling or disabling; the selected
        /// scales and the ignore checkbox keep their values.
        /// </summary>
        private void ChangePrivateKeyOptionsAvailability( bool availability)
            {
            timeScaleComboBox.Enabled = availability;
            warningPeriodTestBox.Text = string.Empty;
            warningPeriodTestBox.Enabled = availability;

            readonlyTimeScaleComboBox.Enabled = availability;
            readOnlyWarningPeriodTestBox.Text = string.Empty;
            readOnlyWarningPeriodTestBox.Enabled = availability;
            ignoreReadOnlyCheckBox.Enabled = availability;
            }
        #endregion
        }
    }
