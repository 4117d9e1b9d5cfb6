/*
 * Runs a monitoring check over the configured cryptographic providers, and also acts as the
 * WinForms property page that edits the settings for that check. The configuration constructor
 * reads the flags and, when master-key checking is on, the warning periods. Test then takes a
 * connection string from the registry manager, opens the provider store and tests every enabled
 * provider. It can also check each key's end date and the date the key enters read-only mode,
 * sharing one group-status map across both passes. Problems go into ExceptionList as errors or as
 * WarningException instances, and the run counts as completed when only warnings remain. LoadData
 * fills the controls from the node's saved configuration, and the Save button validates the values
 * and writes them back.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;

using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Interfaces;
using NortaVio.DSS.Common.Cryptography.Managers;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Identity.EntityFramework.Entities;
using NortaVio.DSS.Identity.EntityFramework.Store;
using NortaVio.DSS.Identity.Services.Managers;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
	/// <summary>
	/// Тест криптопровайдеров Центра Идентификации.
	/// </summary>
	public class StsNortaVioviderTest : TestBase
	{
		#region Параметры теста

		// Название параметра со сроком предупреждения об истечении закрытого ключа.
		private const string DeltaParamStringName = "delta";

		// Единица измерения времени до предупреждения об истечении закрытого ключа.
		private const string ScaleParamStringName = "scale";

		// Название параметра со сроком предупреждения о переходе закрытого ключа в режим Read-Only.
		private const string ReadOnlyDeltaParamStringName = "readOnlyDelta";

		// Единица измерения времени до предупреждения о переходе закрытого ключа в режим Read-Only.
		private const string ReadOnlyScaleParamStringName = "readOnlyScale";

		// Название параметра, отвечающего за включение проверки групп криптопровайдеров.
		private const string ParamProvGroupStringName = "TestNortaVioviderGroup";

		// Название параметра, отвечающего за включение проверки периода действия мастер ключа.
		private const string ParamMaterKeyPeriodStringName = "TestMaterKeyPeriod";

		// Название параметра, отвечающего за включение проверки статус Read-Only.
		private const string IgnoreReadOnlyCheckBoxParamStringName = "IgnoreReadOnly";

		/// <summary>
		/// Задержка перед предупреждением об истечении
		/// закрытого ключа криптопровайдера по умолчанию
		/// </summary>
		protected int WarningDeltaIntValue;

		/// <summary>
		/// Задержка перед предупреждением о переходе закрытого ключа в режим Read-Only
		/// по умолчанию.
		/// </summary>
		protected int ReadOnlyWarningDeltaIntValue;

		/// <summary>
		/// Не проверять закрытые ключи в режиме ReadOnly
		/// </summary>
		protected bool IgnoreReadOnly;

		/// <summary>
		/// Максимальное значение для delta
		/// </summary>
		private const int MaximumDeltaValue = 1000;

		#endregion

		/// <summary>
		/// Set only by the configuration constructor; it decides whether groups are judged as a
		/// whole and whether a provider failure is an error or only a warning.
		/// </summary>
		private readonly bool testProviderGroup;
		/// <summary>
		/// Turns on the key-period pass in Test and the parsing of the period parameters in the
		/// constructor.
		/// </summary>
		private readonly bool testMasterKeyPeriod;

		/// <summary>
		/// Converts the configured delta into a time span using CurrentScale, where a month counts
		/// as 30 days and a year as 365. For example, delta 3 with Months gives 90 days, and the
		/// maximum of 1000 with Years gives 365000 days. A scale that matches none of the four
		/// throws.
		/// </summary>
		protected TimeSpan WarningDelta
		{
			get
			{
				if (CurrentScale == TimeScale.Hours)
				{
					return new TimeSpan(WarningDeltaIntValue, 0, 0);
				}
				if (CurrentScale == TimeScale.Days)
				{
					return new TimeSpan(WarningDeltaIntValue, 0, 0, 0);
				}
				if (CurrentScale == TimeScale.Months)
				{
					return new TimeSpan(WarningDeltaIntValue *30, 0, 0, 0);
				}
				if (CurrentScale == TimeScale.Years)
				{
					return new TimeSpan(WarningDeltaIntValue *365, 0, 0, 0);
				}

				throw new ArgumentNullException("CurrentScale");
			}
		}

		/// <summary>
		/// Uses the same conversion as WarningDelta but reads ReadOnlyCurrentScale and
		/// ReadOnlyWarningDeltaIntValue; it sets how far ahead of the read-only entry date a
		/// warning is raised.
		/// </summary>
		protected TimeSpan ReadOnlyWarningDelta
		{
			get
			{
				if (ReadOnlyCurrentScale == TimeScale.Hours)
				{
					return new TimeSpan(ReadOnlyWarningDeltaIntValue, 0, 0);
				}
				if (ReadOnlyCurrentScale == TimeScale.Days)
				{
					return new TimeSpan(ReadOnlyWarningDeltaIntValue, 0, 0, 0);
				}
				if (ReadOnlyCurrentScale == TimeScale.Months)
				{
					return new TimeSpan(ReadOnlyWarningDeltaIntValue *30, 0, 0, 0);
				}
				if (ReadOnlyCurrentScale == TimeScale.Years)
				{
					return new TimeSpan(ReadOnlyWarningDeltaIntValue *365, 0, 0, 0);
				}

				throw new ArgumentNullException("ReadOnlyCurrentScale");
			}
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="configSettings">Конфигурация.</param>
		/// <param name="testConfiguration">Конфигурация теста.</param>
		public StsNortaVioviderTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
			: base(configSettings, testConfiguration)
		{
			// Both flags default to false when missing, so a bare configuration runs only the
			// availability pass and reports each failure as an error.
			TryGetBoolValueFromConfig(testConfiguration, ParamProvGroupStringName, out testProviderGroup, false);
			TryGetBoolValueFromConfig(testConfiguration, ParamMaterKeyPeriodStringName, out testMasterKeyPeriod, false);

			// Period parameters are parsed only when the key-period check is on; otherwise the
			// deltas stay 0 and the scales stay Days, and Test reads them only under the same
			// flag.
			if (testMasterKeyPeriod)
			{
				string warningDeltaStr;
				TryGetStringValueFromConfig(testConfiguration, DeltaParamStringName, out warningDeltaStr, "1");
				// Accepts only integers from 1 to 1000, the same range SaveButtonClick enforces. A
				// missing value defaults to "1", while an unparsable or out-of-range value aborts
				// construction with ArgumentException.
				if (!int.TryParse(warningDeltaStr, out WarningDeltaIntValue) || WarningDeltaIntValue > MaximumDeltaValue || WarningDeltaIntValue < 1)
				{
					throw new ArgumentException(string.Format(Resources.ParamIsNotValidIntError, DeltaParamStringName));
				}

				string scaleStr;
				TryGetStringValueFromConfig(testConfiguration, ScaleParamStringName, out scaleStr, TimeScale.Days.ToString());
				CurrentScale = TimeScale.GetTypeByName(scaleStr);

				string warningReadOnlyDeltaStr;
				TryGetStringValueFromConfig(testConfiguration, ReadOnlyDeltaParamStringName, out warningReadOnlyDeltaStr, "1");
				if (!int.TryParse(warningReadOnlyDeltaStr, out ReadOnlyWarningDeltaIntValue) || ReadOnlyWarningDeltaIntValue > MaximumDeltaValue || ReadOnlyWarningDeltaIntValue < 1)
				{
					throw new ArgumentException(string.Format(Resources.ParamIsNotValidIntError, ReadOnlyDeltaParamStringName));
				}

				string readOnlyScaleStr;
				TryGetStringValueFromConfig(testConfiguration, ReadOnlyScaleParamStringName, out readOnlyScaleStr, TimeScale.Days.ToString());
				// IgnoreReadOnly is read only here, so it stays false when the period check is
				// off.
				TryGetBoolValueFromConfig(testConfiguration, IgnoreReadOnlyCheckBoxParamStringName, out IgnoreReadOnly, false);

				ReadOnlyCurrentScale = TimeScale.GetTypeByName(readOnlyScaleStr);
			}
		}

		/// <summary>
		/// Designer constructor: it builds the controls but reads no configuration, so both flags
		/// stay false and Test would run only the availability pass.
		/// </summary>
		public StsNortaVioviderTest()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Инициализация теста.
		/// </summary>
		public override void Init()
		{
		}

		/// <summary>
		/// Запуск теста.
		/// </summary>
		public override void Test()
		{
			try
			{
				string siteId;
				// A missing SiteId falls back to "1" before the registry manager looks up the
				// connection string.
				if (!ContainerSettings.ContainerParams.TryGetValue("SiteId", out siteId))
				{
					siteId = "1";
				}

				var manager = new StsRegistryManager();
				manager.Init(siteId, ContainerSettings.ContainerParams.GetStringValue("StsDisplayName"), false);

				var dbManagerFactory = new DBManagerFactory();
				dbManagerFactory.Register(typeof(DssIdentityDbContext), manager.ConnectionString, true);

				using (var providerStore =
					new StsNortaVioviderStore(dbManagerFactory.CreateDBManager<DssIdentityDbContext>()))
				{
					using (var stsProviderManager = new StsNortaVioviderManager(providerStore, null))
					{
						// Maps a group id to whether at least one enabled provider of that group
						// passed; it is filled only when group testing is on, and the key-period
						// pass reuses it.
						var providerGroupStatus = new Dictionary<Guid, bool>();
						foreach (NortaVioviderDescription providerDescription in stsProviderManager.NortaVioviderDescriptions)
						{
							try
							{
								// Disabled providers are skipped and never enter the group map, so
								// a group whose providers are all disabled is never reported.
								if (!providerDescription.IsEnabled)
								{
									continue;
								}

								Exception providerException;
								if (!stsProviderManager.TestProvider(providerDescription.ID, out providerException))
								{
									// Rethrowing the provider's own exception sends it to the
									// catch below, which decides between an error and a warning.
									throw providerException;
								}

								if (testProviderGroup)
								{
									if (!providerGroupStatus.ContainsKey(providerDescription.GroupID))
									{
										providerGroupStatus.Add(providerDescription.GroupID, true);
									}
									else
									{
										// A success always overwrites an earlier false, so one
										// passing provider is enough for its group.
										providerGroupStatus[providerDescription.GroupID] = true;
									}
								}
							}
							catch (Exception ex)
							{
								// Without group testing each failure is an error; with it each
								// failure is only a warning, and the group is judged as a whole
								// after the loop.
								if (!testProviderGroup)
								{
									ExceptionList.Add(new Exception(string.Format(Resources.TestStsNortaviovidersLogError, ex.Message)));
								}
								else
								{
									// Adding false only when the key is absent keeps a true
									// already set by an earlier provider of the same group.
									if (!providerGroupStatus.ContainsKey(providerDescription.GroupID))
									{
										providerGroupStatus.Add(providerDescription.GroupID, false);
									}

									ExceptionList.Add(new WarningException(string.Format(Resources.TestStsNortaviovidersLogError, ex.Message)));
								}
							}
						}

						if (testProviderGroup)
						{
							// Example: group A has one failed and one passed provider and stays
							// true, while group B has only a failed provider and is false, so only
							// B's id appears in the single error.
							List<Guid> notEnotputableGroups = providerGroupStatus.Keys.Where(k => !providerGroupStatus[k]).ToList();
							if (notEnotputableGroups.Count != 0)
							{
								ExceptionList.Add(new Exception(string.Format(Resources.TestNortaviovidersGroupLogError,
									string.Join(", ", notEnotputableGroups))));
							}
						}

						if (testMasterKeyPeriod)
						{
							// Every known group is reset to false so the key-period pass judges
							// groups afresh; a group becomes true again only through the success
							// line or the warning branches below.
							providerGroupStatus.Keys.ToList().ForEach(k => providerGroupStatus[k] = false);
							// A failed initialization throws to the outer catch, which records one
							// error and skips the whole key-period pass, including its group
							// summary.
							if (!stsProviderManager.InitializeNortaVioviders(true))
							{
								throw new Exception(Resources.NortaVioviderCollectionInitError);
							}
							foreach (var providerDescription in stsProviderManager.NortaVioviderDescriptions)
							{
								try
								{
									if (!providerDescription.IsEnabled)
									{
										continue;
									}

									var info = stsProviderManager.GetProviderObject(providerDescription.ID);
									SafeCryptProviderHandle sph;
									// A failed acquisition becomes a CryptographicException built
									// from the last Win32 error, attached as the inner exception,
									// while the outer message is formatted with an empty detail.
									if (!NativeMethods.CryptAcquireContext(out sph, info.ContainerName, info.Name, info.Type, 96u))
									{
										var win32Exception = new CryptographicException(Marshal.GetLastWin32Error());
										throw new Exception(string.Format(Resources.TestNortaviovidersLogError, string.Empty), win32Exception);
									}
									// The using block disposes the handle after the lifetime is
									// read, on both normal and exception paths.
									using (sph)
									{
										var usagePeriod = NativeMethods.GetKeyLifeTime(sph);
										// Keys that report no end date skip all date checks and
										// fall through to the line that marks their group as
										// passing.
										if ((usagePeriod != null) && usagePeriod.HasNotAfter)
										{
											var notAfter = usagePeriod.NotAfter.Value;
											// An expired key raises a plain exception, so it
											// becomes an error without group testing and a warning
											// with it, and in both cases its group stays false.
											if (notAfter.CompareTo(DateTime.Now)<0)
											{
												throw new Exception(string.Format(Resources.TestNortaviovidersLogError,
													string.Format(Resources.NortaVioviderMasterKeyExpiredError, info.ContainerName, info.ID, notAfter)));
											}
											// Example: with delta 30 and scale Days, a key ending
											// in 10 days falls inside the window, so its group is
											// marked true before the warning is thrown; warnings
											// never fail a group.
											if (notAfter.CompareTo(DateTime.Now + WarningDelta) < 0)
											{
												if (testProviderGroup)
												{
													providerGroupStatus[providerDescription.GroupID] = true;
												}
												throw new WarningException(
													string.Format(Resources.TestNortaviovidersLogError,
														string.Format(Resources.
															NortaVioviderMasterKeyExpiredAt, info.ContainerName, info.ID, WarningDeltaIntValue, CurrentScale)));
											}
											string readOnlyEnterDateString;
											int readOnlyEnterDateInterval;
											// The read-only check runs only when the provider
											// settings hold an integer for this stage, and the
											// value is taken as a number of months before the
											// key's end date.
											if (providerDescription.Settings.TryGetValue(NortaVioviderParam.DurationOfMasterKeyStage2, out readOnlyEnterDateString) &&
												int.TryParse(readOnlyEnterDateString, out readOnlyEnterDateInterval))
											{
												// Example: a notAfter of the first of June with a
												// value of 3 gives a read-only entry date of the
												// first of March.
												var readOnlyEnterDate = notAfter.AddMonths(-1 * readOnlyEnterDateInterval);
												if (readOnlyEnterDate.CompareTo(DateTime.Now + ReadOnlyWarningDelta) < 0)
												{
													if (testProviderGroup)
													{
														providerGroupStatus[providerDescription.GroupID] = true;
													}
													// When the entry date falls inside the warning
													// window, an entry date already past throws a
													// warning unless IgnoreReadOnly is set, and a future
													// one throws a warning naming the configured period.
													var enterAlreadyWasPossible = false;
													if (readOnlyEnterDate.CompareTo(DateTime.Now) < 0)
													{
														enterAlreadyWasPossible = true;
														if (!IgnoreReadOnly)
														{
															throw new WarningException(
																string.Format(Resources.TestNortaviovidersLogError,
																	string.Format(Resources.
																		NortaVioviderMasterKeyReadOnlyExpired, info.ContainerName, info.ID)));
														}
													}
													// With IgnoreReadOnly set and the date already past,
													// neither warning is thrown, and execution reaches
													// the group success line below.
													if (!enterAlreadyWasPossible)
													{
														throw new WarningException(
															string.Format(Resources.TestNortaviovidersLogError,
																string.Format(Resources.
																	NortaVioviderMasterKeyReadOnlyExpiredAt, info.ContainerName, info.ID, ReadOnlyWarningDeltaIntValue, ReadOnlyCurrentScale)));
													}
												}
											}
										}
									}
									// The indexer adds the key if it is missing, so this line also
									// runs when group testing is off, though the map is then never
									// read.
									providerGroupStatus[providerDescription.GroupID] = true;
								}
								catch (WarningException ex)
								{
									// WarningException has to be caught before Exception because
									// it derives from it; the caught message already holds the
									// provider log format and is wrapped again in the common log
									// format.
									ExceptionList.Add(new WarningException(string.Format(Resources.TestStsNortaviovidersLogError, ex.Message)));
								}
								catch (Exception ex)
								{
									// As in the first pass, a hard failure is an error unless
									// group testing turns it into a warning, and the group keeps
									// the false set by the reset.
									if (!testProviderGroup)
									{
										ExceptionList.Add(new Exception(string.Format(Resources.TestStsNortaviovidersLogError, ex.Message)));
									}
									else
									{
										ExceptionList.Add(new WarningException(string.Format(Resources.TestStsNortaviovidersLogError, ex.Message)));
									}
								}
							}

							if (testProviderGroup)
							{
								// Groups still false here had no enabled provider that got through
								// the key-period checks without a hard failure.
								List<Guid> notEnotputableGroups = providerGroupStatus.Keys.Where(k => !providerGroupStatus[k]).ToList();
								if (notEnotputableGroups.Count != 0)
								{
									ExceptionList.Add(new Exception(string.Format(Resources.TestNortaviovidersGroupLogError,
										string.Join(", ", notEnotputableGroups))));
								}
							}

						}
					}
				}
			}
			catch (Exception ex)
			{
				// Catches failures outside the per-provider loops, such as those from the
				// registry, the database setup or provider initialization, and records each as a
				// single error.
				ExceptionList.Add(new Exception(string.Format(Resources.TestStsNortaviovidersLogError, ex.Message)));
			}


			//Если в процессе выполнения теста возникли исключения определим их тип
			//если они содержат только предупреждения, то тест является успешно
			//пройденным
			if (CheckWarningExceptions())
			{
				// Completed is set only when nothing was recorded or every entry is a warning;
				// otherwise this method leaves it unchanged.
				Result.Completed = true;
			}
		}

		/// <summary>
		/// Поддержка минимального режима тестирования
		/// </summary>
		/// <returns></returns>
		public override bool MinModeSupported()
		{
			return false;
		}

		/// <summary>
		/// Загрузка данных для отображения на странице свойств теста.
		/// </summary>
		public override void LoadData()
		{
			testDescriptionTextBox.Text = friendlyDescription;

			// The items are the TimeScale objects themselves, so SaveButtonClick stores
			// SelectedItem.ToString(), and reading back relies on GetTypeByName matching that
			// text.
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

			// The settings come from the tree node's stored configuration, not from the fields set
			// by the configuration constructor.
			TestConfiguration config = ((ITestNode)ParentFormView.ScopeNode).GetTestData();

			// An empty parameter set means the test was never saved, so the controls keep their
			// defaults.
			if (config.TestParams.Count != 0)
			{
				bool providerGroupCheck;
				if (TryGetBoolValueFromConfig(config, ParamProvGroupStringName, out providerGroupCheck, false))
				{
					testGrupsCheckBox.Checked = providerGroupCheck;
				}

				bool masterKeyPeriodCheck;
				if (TryGetBoolValueFromConfig(config, ParamMaterKeyPeriodStringName, out masterKeyPeriodCheck, false))
				{
					// Checking this box raises CheckedChanged, which enables and clears the period
					// text boxes, so the text boxes have to be filled after the check boxes.
					testMasterKeyPeriodCheckBox.Checked = masterKeyPeriodCheck;
				}

				string warningDeltaStr;
				// Unlike the constructor, a missing delta shows here as an empty box rather than
				// as "1".
				TryGetStringValueFromConfig(config, DeltaParamStringName, out warningDeltaStr, string.Empty);
				warningPeriodTestBox.Text = warningDeltaStr;

				string scaleStr;
				TryGetStringValueFromConfig(config, ScaleParamStringName, out scaleStr, TimeScale.Days.ToString());
				timeScaleComboBox.SelectedItem = TimeScale.GetTypeByName(scaleStr);

				string warningReadOnlyDeltaStr;
				TryGetStringValueFromConfig(config, ReadOnlyDeltaParamStringName, out warningReadOnlyDeltaStr, "1");
				readOnlyWarningPeriodTestBox.Text = warningReadOnlyDeltaStr;

				string readOnlyScaleStr;
				TryGetStringValueFromConfig(config, ReadOnlyScaleParamStringName, out readOnlyScaleStr, TimeScale.Days.ToString());
				readonlyTimeScaleComboBox.SelectedItem = TimeScale.GetTypeByName(readOnlyScaleStr);

				bool ignoreReadOnly;
				if (TryGetBoolValueFromConfig(config, IgnoreReadOnlyCheckBoxParamStringName, out ignoreReadOnly, false))
				{
					ignoreReadOnlyCheckBox.Checked = ignoreReadOnly;
				}

				// Setting the texts and selections above raises change handlers that mark the
				// status as not saved, so the loaded status has to be written last.
				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.ParamsLoaded);
			}
			else
			{
				warningPeriodTestBox.Text = "";
				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.ParamsNotSetYet);
			}

			testTypeLabel.Text = GetTestDisplayName();
		}

		/// <summary>
		/// Получить тип лицензии, необходимой для выполнения теста.
		/// </summary>
		/// <returns></returns>
		public override LicenceTestType GetLicence()
		{
			return LicenceTestType.Cadaster;
		}

		/// <summary>
		/// Получить тип тестового набора, которому принадлежит тест.
		/// </summary>
		/// <returns></returns>
		public override TestSetType GetTestSet()
		{
			return TestSetType.Cadaster;
		}

		/// <summary>
		/// Получить отображаемое имя теста.
		/// </summary>
		/// <returns></returns>
		public override string GetTestDisplayName()
		{
			return displayName;
		}

		#region [PrivateMethods]

		/// <summary>
		/// Проверка на наличие предупреждений, в процессе тестирования.
		/// </summary>
		/// <returns></returns>
		private bool CheckWarningExceptions()
		{
			// An empty list or a list of only WarningException entries counts as success; a single
			// entry of any other type makes the result false.
			if (ExceptionList.Count == 0)
			{
				return true;
			}

			if (ExceptionList.All(e => (e is WarningException)))
			{
				return true;
			}

			return false;
		}

		#endregion

		#region [UI components]

		// Название теста.
		private readonly string displayName = "Тест криптопровайдеров Центра Идентификации DSS";

		// Описание теста.
		private readonly string friendlyDescription = Resources.StsNortaVioviderAvailiabilityTestDescription;

		/// <summary>
		/// Единица измерения задержки перед предупреждением об истечении
		/// по умолчанию.
		/// </summary>
		protected TimeScale CurrentScale = TimeScale.Days;

		/// <summary>
		/// Единица измерения задержки перед предупреждением о переходе в режим Read-Only
		/// по умолчанию.
		/// </summary>
		protected TimeScale ReadOnlyCurrentScale = TimeScale.Days;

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.statusLabel = new Label();
			this.saveButton = new Button();
			this.testTypeLabel = new Label();
			this.testDescriptionTextBox = new TextBox();
			this.testGrupsCheckBox = new CheckBox();
			this.testMasterKeyPeriodCheckBox = new CheckBox();
			this.timeScaleComboBox = new ComboBox();
			this.warningPeriodLabel = new Label();
			this.warningPeriodTestBox = new TextBox();
			testDescriptionGroupBox = new GroupBox();
			readOnlyWarningLabel = new Label();
			readonlyTimeScaleComboBox = new ComboBox();
			readOnlyWarningPeriodTestBox = new TextBox();
			ignoreReadOnlyCheckBox = new CheckBox();
			testDescriptionGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusLabel
			// 
			this.statusLabel.AutoSize = true;
			this.statusLabel.Location = new System.Drawing.Point(23, 337);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(40, 13);
			this.statusLabel.TabIndex = 9;
			this.statusLabel.Text = "статус";
			// 
			// saveButton
			// 
			this.saveButton.Location = new System.Drawing.Point(289, 332);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(75, 23);
			this.saveButton.TabIndex = 8;
			this.saveButton.Text = "Сохранить";
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += this.SaveButtonClick;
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
			// testDescriptionTextBox
			// 
			this.testDescriptionTextBox.BorderStyle = BorderStyle.None;
			this.testDescriptionTextBox.Location = new System.Drawing.Point(6, 19);
			this.testDescriptionTextBox.Multiline = true;
			this.testDescriptionTextBox.Name = "testDescriptionTextBox";
			this.testDescriptionTextBox.ReadOnly = true;
			this.testDescriptionTextBox.Size = new System.Drawing.Size(414, 98);
			this.testDescriptionTextBox.TabIndex = 13;
			// 
			// testGrupsCheckBox
			// 
			this.testGrupsCheckBox.AutoSize = true;
			this.testGrupsCheckBox.Location = new System.Drawing.Point(20, 170);
			this.testGrupsCheckBox.Name = "testGrupsCheckBox";
			this.testGrupsCheckBox.Size = new System.Drawing.Size(234, 17);
			this.testGrupsCheckBox.TabIndex = 14;
			this.testGrupsCheckBox.Text = "Тестировать группы криптопровайдеров";
			this.testGrupsCheckBox.UseVisualStyleBackColor = true;
			this.testGrupsCheckBox.CheckedChanged += this.TestGrupsCheckBoxCheckedChanged;
			// 
			// testMasterKeyPeriodCheckBox
			// 
			this.testMasterKeyPeriodCheckBox.AutoSize = true;
			this.testMasterKeyPeriodCheckBox.Location = new System.Drawing.Point(20, 193);
			this.testMasterKeyPeriodCheckBox.Name = "testMasterKeyPeriodCheckBox";
			this.testMasterKeyPeriodCheckBox.Size = new System.Drawing.Size(255, 17);
			this.testMasterKeyPeriodCheckBox.TabIndex = 15;
			this.testMasterKeyPeriodCheckBox.Text = "Тестировать период действия Мастер ключа";
			this.testMasterKeyPeriodCheckBox.UseVisualStyleBackColor = true;
			this.testMasterKeyPeriodCheckBox.CheckedChanged += this.TestMasterKeyPeriodCheckBoxCheckedChanged;
			// 
			// timeScaleComboBox
			// 
			this.timeScaleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.timeScaleComboBox.Enabled = false;
			this.timeScaleComboBox.FormattingEnabled = true;
			this.timeScaleComboBox.Location = new System.Drawing.Point(103, 234);
			this.timeScaleComboBox.Name = "timeScaleComboBox";
			this.timeScaleComboBox.Size = new System.Drawing.Size(89, 21);
			this.timeScaleComboBox.TabIndex = 18;
			this.timeScaleComboBox.SelectedIndexChanged += this.TimeScaleComboBoxSelectedIndexChanged;
			// 
			// warningPeriodLabel
			// 
			this.warningPeriodLabel.AutoSize = true;
			this.warningPeriodLabel.Location = new System.Drawing.Point(19, 219);
			this.warningPeriodLabel.Name = "warningPeriodLabel";
			this.warningPeriodLabel.Size = new System.Drawing.Size(143, 13);
			this.warningPeriodLabel.TabIndex = 17;
			this.warningPeriodLabel.Text = "Сообщать об истечении за";
			// 
			// warningPeriodTestBox
			// 
			this.warningPeriodTestBox.Enabled = false;
			this.warningPeriodTestBox.Location = new System.Drawing.Point(20, 235);
			this.warningPeriodTestBox.Name = "warningPeriodTestBox";
			this.warningPeriodTestBox.Size = new System.Drawing.Size(75, 20);
			this.warningPeriodTestBox.TabIndex = 16;
			this.warningPeriodTestBox.TextChanged += this.WarningPeriodTestBoxTextChanged;
			// 
			// testDescriptionGroupBox
			// 
			testDescriptionGroupBox.Controls.Add(this.testDescriptionTextBox);
			testDescriptionGroupBox.Location = new System.Drawing.Point(20, 40);
			testDescriptionGroupBox.Name = "testDescriptionGroupBox";
			testDescriptionGroupBox.Size = new System.Drawing.Size(426, 123);
			testDescriptionGroupBox.TabIndex = 19;
			testDescriptionGroupBox.TabStop = false;
			testDescriptionGroupBox.Text = "Описание";
			// 
			// readOnlyWarningLabel
			// 
			readOnlyWarningLabel.AutoSize = true;
			readOnlyWarningLabel.Location = new System.Drawing.Point(19, 264);
			readOnlyWarningLabel.Name = "readOnlyWarningLabel";
			readOnlyWarningLabel.Size = new System.Drawing.Size(230, 13);
			readOnlyWarningLabel.TabIndex = 25;
			readOnlyWarningLabel.Text = "Сообщать о переходе в статус Read-Only за";
			// 
			// readonlyTimeScaleComboBox
			// 
			readonlyTimeScaleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			readonlyTimeScaleComboBox.Enabled = false;
			readonlyTimeScaleComboBox.FormattingEnabled = true;
			readonlyTimeScaleComboBox.Location = new System.Drawing.Point(103, 280);
			readonlyTimeScaleComboBox.Name = "readonlyTimeScaleComboBox";
			readonlyTimeScaleComboBox.Size = new System.Drawing.Size(89, 21);
			readonlyTimeScaleComboBox.TabIndex = 24;
			// 
			// readOnlyWarningPeriodTestBox
			// 
			readOnlyWarningPeriodTestBox.Enabled = false;
			readOnlyWarningPeriodTestBox.Location = new System.Drawing.Point(20, 280);
			readOnlyWarningPeriodTestBox.Name = "readOnlyWarningPeriodTestBox";
			readOnlyWarningPeriodTestBox.Size = new System.Drawing.Size(75, 20);
			readOnlyWarningPeriodTestBox.TabIndex = 23;
			// 
			// ignoreReadOnlyCheckBox
			// 
			ignoreReadOnlyCheckBox.AutoSize = true;
			ignoreReadOnlyCheckBox.Enabled = false;
			ignoreReadOnlyCheckBox.Location = new System.Drawing.Point(20, 307);
			ignoreReadOnlyCheckBox.Name = "ignoreReadOnlyCheckBox";
			ignoreReadOnlyCheckBox.Size = new System.Drawing.Size(240, 17);
			ignoreReadOnlyCheckBox.TabIndex = 26;
			ignoreReadOnlyCheckBox.Text = "Не сообщать о переведённых в Read-Only";
			ignoreReadOnlyCheckBox.UseVisualStyleBackColor = true;
			ignoreReadOnlyCheckBox.CheckedChanged += IgnoreReadOnlyCheckBoxCheckedChanged;
			// 
			// StsNortaVioviderTest
			// 
			this.Controls.Add(ignoreReadOnlyCheckBox);
			this.Controls.Add(readOnlyWarningLabel);
			this.Controls.Add(readonlyTimeScaleComboBox);
			this.Controls.Add(readOnlyWarningPeriodTestBox);
			this.Controls.Add(testDescriptionGroupBox);
			this.Controls.Add(this.timeScaleComboBox);
			this.Controls.Add(this.warningPeriodLabel);
			this.Controls.Add(this.warningPeriodTestBox);
			this.Controls.Add(this.testMasterKeyPeriodCheckBox);
			this.Controls.Add(this.testGrupsCheckBox);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.testTypeLabel);
			this.Name = "StsNortaVioviderTest";
			this.Size = new System.Drawing.Size(560, 368);
			testDescriptionGroupBox.ResumeLayout(false);
			testDescriptionGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Нажатие кнопки сохранения конфигурации
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SaveButtonClick(object sender, EventArgs e)
		{
			// The configuration is rebuilt from scratch on each save, so any parameter not added
			// below is dropped from the stored set.
			var containerNode = (ITestNode)ParentFormView.ScopeNode;

			var config = new TestConfiguration
			{
				TestName = containerNode.GetName(),
				TestType = GetConfigurationTypeName()
			};

			// Both flags are always stored as bool.ToString() text, whatever the state of the
			// period controls.
			config.TestParams.Add(ParamProvGroupStringName, testGrupsCheckBox.Checked.ToString());
			config.TestParams.Add(ParamMaterKeyPeriodStringName, testMasterKeyPeriodCheckBox.Checked.ToString());
			// Period values are stored only when the key-period check is on, which matches the
			// constructor reading them only under that flag.
			if (testMasterKeyPeriodCheckBox.Checked)
			{
				int delta;
				// An invalid value shows a message and returns before LoadTestData, so nothing
				// from this click is stored and the status label is left unchanged.
				if (!int.TryParse(warningPeriodTestBox.Text, out delta) || delta > MaximumDeltaValue || delta < 1)
				{
					MessageBox.Show(string.Format(Resources.WrongDeltaValue, MaximumDeltaValue), Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				config.TestParams.Add(DeltaParamStringName, warningPeriodTestBox.Text);
				config.TestParams.Add(ScaleParamStringName, timeScaleComboBox.SelectedItem.ToString());

				int readOnlyDelta;
				if (!int.TryParse(readOnlyWarningPeriodTestBox.Text, out readOnlyDelta) || readOnlyDelta > MaximumDeltaValue || readOnlyDelta < 1)
				{
					MessageBox.Show(string.Format(Resources.WrongDeltaValue, MaximumDeltaValue), Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				config.TestParams.Add(ReadOnlyDeltaParamStringName, readOnlyWarningPeriodTestBox.Text);
				config.TestParams.Add(ReadOnlyScaleParamStringName, readonlyTimeScaleComboBox.SelectedItem.ToString());
				config.TestParams.Add(IgnoreReadOnlyCheckBoxParamStringName, ignoreReadOnlyCheckBox.Checked.ToString());
			}

			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.ParamsChanged);

			// The node receives the new configuration after the status label has been set to
			// changed.
			containerNode.LoadTestData(config);
		}

		/// <summary>
		/// Нажатие опции проверки групп криптопровайдеров
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TestGrupsCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.ParamsNotSaved);
		}

		/// <summary>
		/// Нажатие опции проверки период действия закрытого ключа
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TestMasterKeyPeriodCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			// Toggling the check enables or disables every period control and clears both period
			// text boxes.
			ChangePrivateKeyOptionsAvailability(testMasterKeyPeriodCheckBox.Checked);
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.ParamsNotSaved);
		}

		/// <summary>
		/// Попытка изменить количество дней до предупреждения об истечении закрытого ключа.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WarningPeriodTestBoxTextChanged(object sender, EventArgs e)
		{
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.ParamsNotSaved);
		}

		/// <summary>
		/// Попытка изменить единицу измерения срока до предупреждения об истечении.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TimeScaleComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.ParamsNotSaved);
		}

		/// <summary>
		/// Смена опции игнорировать переход в режим Read-Only
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void IgnoreReadOnlyCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.ParamsNotSaved);
		}

		/// <summary>
		/// Меняет доступность опций календаря для контроля срока действия закрытого ключа.
		/// </summary>
		private void ChangePrivateKeyOptionsAvailability(bool availability)
		{
			// Because the texts are cleared on every toggle, turning the check back on means
			// entering both periods again, since an empty box fails the range check on save.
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
