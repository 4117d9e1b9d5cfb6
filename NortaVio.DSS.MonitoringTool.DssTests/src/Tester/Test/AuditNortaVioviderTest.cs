/*
 * Checks the cryptographic providers that the analytics database lists for this machine, records
 * failures and warnings in ExceptionList, and marks the result completed when only warnings
 * remain. The configuration constructor reads the grouping flag, the master-key flag, the warning
 * delta and the scale, and Test then uses them. Test makes a first pass that calls TestProvider on
 * each enabled local provider. An optional second pass opens each provider's key container through
 * CryptAcquireContext and compares the key's end date with now and with now plus WarningDelta. In
 * grouping mode both passes fold per-provider results into one flag per group, and the
 * parameterless constructor builds a settings form that reads and writes the same four parameter
 * names.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using NortaVio.DSS.Analytics.Data;
using NortaVio.DSS.Analytics.Services.Crypto;
using NortaVio.DSS.Analytics.Services.Managers;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Managers;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.SignatureServer.Data.Store;
using Resources = NortaVio.DSS.MonitoringTool.Properties.Resources;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
	/// <summary>
	/// Тест криптопровайдеров Сервиса Аудита.
	/// </summary>
	public class AuditNortaVioviderTest : TestBase
	{
		/// <summary>
		/// Keys of the test parameters; the configuration constructor, LoadData and SaveButtonClick
		/// must use the same names, or saved settings would not be read back.
		/// </summary>
		private const string DeltaParamStringName = "delta";
		private const string ScaleParamStringName = "scale";

		private const string ParamProvGroupStringName = "TestNortaVioviderGroup";
		private const string ParamMaterKeyPeriodStringName = "TestMaterKeyPeriod";

		/// <summary>
		/// Upper bound for the warning delta, checked both when parsing configuration and when
		/// saving from the form; the lower bound is 1.
		/// </summary>
		private const int MaximumDeltaValue = 1000;
		/// <summary>
		/// Holds the parsed delta, from 1 to MaximumDeltaValue, when the master-key test is on;
		/// otherwise the constructor returns before parsing and the value stays 0.
		/// </summary>
		protected int WarningDeltaIntValue;

		/// <summary>
		/// Set once in the constructor from configuration; each defaults to false when its
		/// parameter is absent.
		/// </summary>
		private readonly bool testProviderGroup;
		private readonly bool testMasterKeyPeriod;

		/// <summary>
		/// Дельта времени предупреждения при истечении срока действия мастер-ключа криптопровайдера.
		/// </summary>
		protected TimeSpan WarningDelta
		{
			get
			{
				// Months count as 30 days and years as 365 days, so a delta of 2 with Months gives
				// 60 days and a delta of 3 with Years gives 1095 days. If CurrentScale matches
				// none of the four scales, the getter throws.
				if (CurrentScale == TimeScale.Hours)
					return new TimeSpan(WarningDeltaIntValue, 0, 0);
				if (CurrentScale == TimeScale.Days)
					return new TimeSpan(WarningDeltaIntValue, 0, 0, 0);
				if (CurrentScale == TimeScale.Months)
					return new TimeSpan(WarningDeltaIntValue * 30, 0, 0, 0);
				if (CurrentScale == TimeScale.Years)
					return new TimeSpan(WarningDeltaIntValue * 365, 0, 0, 0);

				throw new ArgumentNullException(nameof(CurrentScale));
			}
		}

		private readonly string displayName = "Тест криптопровайдеров Сервиса Аудита DSS";
		private readonly string friendlyDescription = Properties.Resources.AuditNortaVioviderAvailiabilityTestDescription;

		#region Ui elements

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

		#endregion

		/// <summary>
		/// Stays Days unless the constructor reads a scale, which it does only when the master-key
		/// test is enabled.
		/// </summary>
		protected TimeScale CurrentScale = TimeScale.Days;

		#region Инициализация сервиса

		/// <summary>
		/// Тест криптопровайдера Сервиса Аудита DSS.
		/// </summary>
		/// <param name="configSettings">Конфигурационные настройки пользователя.</param>
		/// <param name="testConfiguration">Конфигурационный файл теста.</param>
		public AuditNortaVioviderTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
			: base(configSettings, testConfiguration)
		{
			TryGetBoolValueFromConfig(testConfiguration, ParamProvGroupStringName, out testProviderGroup, false);
			TryGetBoolValueFromConfig(testConfiguration, ParamMaterKeyPeriodStringName, out testMasterKeyPeriod, false);
			// Without the master-key test the delta and scale are never read, so an invalid delta
			// in configuration does not stop construction.
			if (!testMasterKeyPeriod)
			{
				return;
			}

			string deltaParamStringValue;
			TryGetStringValueFromConfig(testConfiguration, DeltaParamStringName, out deltaParamStringValue, "1");

			// An unparsable value, zero, a negative value or anything above 1000 aborts
			// construction with an ArgumentException; for example, both "1001" and "abc" throw.
			if (!int.TryParse(deltaParamStringValue, out WarningDeltaIntValue)
				|| WarningDeltaIntValue > MaximumDeltaValue
				|| WarningDeltaIntValue < 1)
			{
				throw new ArgumentException(string.Format(Properties.Resources.ParamIsNotValidIntError, DeltaParamStringName));
			}

			string currentScaleString;
			TryGetStringValueFromConfig(testConfiguration, ScaleParamStringName, out currentScaleString, TimeScale.Days.ToString());
			CurrentScale = TimeScale.GetTypeByName(currentScaleString);
		}

		/// <summary>
		/// Конструктор для тестирования.
		/// </summary>
		public AuditNortaVioviderTest()
		{
			// Only this constructor builds the controls, so LoadData and the UI handlers work on
			// an instance made here; the configuration constructor leaves them unset.
			InitializeComponent();
		}

		#endregion Инициализация сервиса

		/// <summary>
		/// Функция подготовки к выполнению теста.
		/// </summary>
		public override void Init()
		{
		}

		/// <summary>
		/// Выполнение теста.
		/// </summary>
		public override void Test()
		{
			try
			{
				string auditDisplayName;
				// A missing audit display name falls back to an empty string and a missing site id
				// falls back to "1"; both go to the registry manager, which supplies the database
				// connection string.
				if (!ContainerSettings.ContainerParams.TryGetValue("AuditDisplayName", out auditDisplayName))
				{
					auditDisplayName = string.Empty;
				}

				string siteIdString;
				if (!ContainerSettings.ContainerParams.TryGetValue("SiteId", out siteIdString))
				{
					siteIdString = "1";
				}

				var rm = new AnalyticsRegistryManager();
				rm.Init(siteIdString, auditDisplayName, false);

				// The store and the manager are disposed in reverse order when the block ends,
				// including when a check throws out of it.
				using (var providerStore = new DssNortaVioviderStore(new AnalyticServiceDb(rm.ConnectionString)))
				using (var manager = new AnalyticsNortaVioviderManager(providerStore, null))
				{
					// Maps each group id to whether that group has at least one passing provider;
					// in the first pass it is filled only in grouping mode.
					var providerGroupStatus = new Dictionary<Guid, bool>();
					foreach (var description in manager.NortaVioviderDescriptions)
					{
						try
						{
							// Providers whose container host is another machine, or that have no
							// host setting, are skipped, and so are disabled ones, so none of
							// these ever creates a group entry.
							if (!IsRequiredProvider(description))
							{
								continue;
							}

							if (!description.IsEnabled)
							{
								continue;
							}

							Exception testException;
							if (!manager.TestProvider(description.ID, out testException))
							{
								// Rethrowing sends the failure to the catch below, which chooses
								// between an error and a warning by the grouping mode.
								throw testException;
							}
							if (testProviderGroup)
							{
								// One passing provider sets its group to true, and a later failure
								// cannot set it back, because the catch only adds an entry when
								// the key is missing. For example, A failing then B passing leaves
								// the group true, and so does B passing then A failing.
								if (!providerGroupStatus.ContainsKey(description.GroupID))
								{
									providerGroupStatus.Add(description.GroupID, true);
								}
								else
								{
									providerGroupStatus[description.GroupID] = true;
								}
							}
						}
						catch (Exception ex)
						{
							// при группировке - авария хоть одного криптопровайдера в группе будет отправлять отчет об аварии всем
							// провайдерам в группе.
							if (!testProviderGroup)
							{
								ExceptionList.Add(new Exception(string.Format(Resources.TestAuditNortaviovidersLogError, ex.Message)));
							}
							else
							{
								// The failure still lands in ExceptionList, but only as a warning,
								// so on its own it does not keep Result.Completed false.
								if (!providerGroupStatus.ContainsKey(description.GroupID))
								{
									providerGroupStatus.Add(description.GroupID, false);
								}
								ExceptionList.Add(new WarningException(string.Format(Resources.TestAuditNortaviovidersLogError, ex.Message)));
							}
						}
					}

					if (testProviderGroup)
					{
						// в залоге нельзя учитывать, на какие ключи какие есть криптопровайдеры. Поэтому должны четко быть задисаблены
						// все ненужные для тестируемого TS провайдеры, чтобы тест был успешным.
						var failedGroups = providerGroupStatus.Keys.Where(k => !providerGroupStatus[k]).ToList();
						// All failing group ids are reported together in one error, joined with
						// commas.
						if (failedGroups.Count != 0)
						{
							ExceptionList.Add(new Exception(
								string.Format(Resources.TestNortaviovidersGroupLogError,
								string.Join(", ", failedGroups))));
						}
					}

					// проверка срока действия мастер-ключа.
					if (testMasterKeyPeriod)
					{
						// Every group known from the first pass starts this pass as failed, so a
						// group passes here only if one of its providers passes the key check,
						// whatever its first-pass result.
						providerGroupStatus.Keys.ToList().ForEach(k => { providerGroupStatus[k] = false; });

						// A failed re-initialisation is thrown to the outer catch, which records
						// one error and skips the rest of the second pass.
						if (!manager.InitializeNortaVioviders(true))
						{
							throw new Exception(Resources.NortaVioviderCollectionInitError);
						}

						// This pass checks every enabled description after a fresh initialisation.
						// It applies the same host filter as the first pass.
						foreach (var description in manager.NortaVioviderDescriptions)
						{
							try
							{
								if (!IsRequiredProvider(description))
								{
									continue;
								}

								// при группировке от отчета об истечении у неактивного провайдера группа не пострадает.
								if (!description.IsEnabled)
								{
									continue;
								}

								var provider = manager.GetProviderObject(description.ID);

								SafeCryptProviderHandle handle;
								// CRYPT_MACHINE_KEYSET | CRYPT_SILENT
								if (!NativeMethods.CryptAcquireContext(out handle, provider.ContainerName, provider.Name,
																		provider.Type, 96u))
								{
									// The Win32 error code from the failed call is kept as the
									// inner exception; the outer message is formatted with an
									// empty detail.
									var exception = new CryptographicException(Marshal.GetLastWin32Error());
									throw new Exception(string.Format(Resources.TestNortaviovidersLogError, string.Empty), exception);
								}

								using (handle)
								{
									// Получение данных об интервале времени использования закрытого ключа.
									var keyPeriodData = NativeMethods.GetKeyLifeTime(handle);

									// Проверка окончания действия ключа.
									if (keyPeriodData != null)
									{
										// A key with no lifetime data or no end date is treated as
										// valid and reaches the success assignment below.
										if (keyPeriodData.HasNotAfter)
										{
											var notAfter = keyPeriodData.NotAfter.Value;

											// Проверка истечения ключа.
											if (notAfter.CompareTo(DateTime.Now) < 0)
											{
												// An already expired key throws a plain exception,
												// so its group stays false, and outside grouping
												// mode it counts as an error.
												throw new Exception(string.Format(Resources.TestNortaviovidersLogError,
													string.Format(Resources.NortaVioviderMasterKeyExpiredError,
														provider.ContainerName, provider.ID, notAfter)));
											}

											// Проверка окончиаются ли действие ключа за установленный промежуток времени.
											if (notAfter.CompareTo(DateTime.Now + WarningDelta) < 0)
											{
												// A key that ends within WarningDelta still counts
												// as passing for its group before the warning is
												// thrown. For example, with a 30-day delta, a key
												// ending in 10 days marks its group true and logs a
												// warning.
												if (testProviderGroup)
												{
													providerGroupStatus[description.GroupID] = true;
												}
												throw new WarningException(string.Format(Resources.TestNortaviovidersLogError,
													string.Format(Resources.NortaVioviderMasterKeyExpiredAt,
														provider.ContainerName, provider.ID, WarningDeltaIntValue, CurrentScale)));
											}
										}
									}
								}
								// Reached when the key has no end date or ends after now plus
								// WarningDelta. The indexer also adds the group if the first pass
								// never saw it, in either mode.
								providerGroupStatus[description.GroupID] = true;
							}
							catch (WarningException ex)
							{
								// Near-expiry warnings stay warnings in both modes; this handler
								// must come before the general one, because WarningException
								// derives from Exception.
								ExceptionList.Add(new WarningException(string.Format(Resources.TestAuditNortaviovidersLogError, ex.Message)));
							}
							catch (Exception ex)
							{
								// при группировке - авария хоть одного криптопровайдера в группе будет отправлять отчет об аварии всем
								// провайдерам в группе.
								if (!testProviderGroup)
								{
									// Outside grouping mode each failing provider is an error; in
									// grouping mode it is a warning, and the group check below
									// decides.
									ExceptionList.Add(new Exception(string.Format(Resources.TestAuditNortaviovidersLogError, ex.Message)));
								}
								else
								{
									ExceptionList.Add(new WarningException(string.Format(Resources.TestAuditNortaviovidersLogError, ex.Message)));
								}
							}
						}

						if (testProviderGroup)
						{
							// в залоге нельзя учитывать, на какие ключи какие есть криптопровайдеры. Поэтому должны четко быть задисаблены
							// все ненужные для тестируемого TS провайдеры, чтобы тест был успешным.
							var failedGroups = providerGroupStatus.Keys.Where(k => !providerGroupStatus[k]).ToList();
							// The same group report as after the first pass, now based on the key
							// lifetime results, so one run can add two group errors.
							if (failedGroups.Count != 0)
							{
								ExceptionList.Add(new Exception(
									string.Format(Resources.TestNortaviovidersGroupLogError,
									string.Join(", ", failedGroups))));
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Anything thrown outside the per-provider catches, such as a failure in registry
				// or database setup, becomes a single error.
				ExceptionList.Add(new Exception(string.Format(Resources.TestAuditNortaviovidersLogError, ex.Message)));
			}

			// Completed is set only when ExceptionList is empty or holds nothing but
			// WarningException entries; otherwise it is left as it was.
			if (CheckWarningExceptions())
			{
				Result.Completed = true;
			}
		}

		public override bool MinModeSupported()
		{
			return false;
		}

		#region Ui Functions


		/// <summary>
		/// Функция загрузки и отображения параметров теста на форме.
		/// </summary>
		public override void LoadData()
		{
			testDescriptionTextBox.Text = friendlyDescription;

			// The four scales are added on every call, and the selection starts at Days before any
			// saved value replaces it.
			timeScaleComboBox.Items.Add(TimeScale.Hours);
			timeScaleComboBox.Items.Add(TimeScale.Days);
			timeScaleComboBox.Items.Add(TimeScale.Months);
			timeScaleComboBox.Items.Add(TimeScale.Years);
			timeScaleComboBox.SelectedItem = TimeScale.Days;

			// Загрузка текущих параметров теста.
			var node = ((ITestNode)ParentFormView.ScopeNode).GetTestData();
			// Setting the checkboxes below raises their CheckedChanged handlers, and the
			// master-key handler clears the delta text box; that is why the saved delta is
			// assigned after both checkboxes.
			if (node.TestParams.Count != 0)
			{
				bool testCryptProviderGroupParam;
				if (TryGetBoolValueFromConfig(node, ParamProvGroupStringName, out testCryptProviderGroupParam, false))
				{
					testGrupsCheckBox.Checked = testCryptProviderGroupParam;
				}

				bool testMasterKeyPeriodParam;
				if (TryGetBoolValueFromConfig(node, ParamMaterKeyPeriodStringName, out testMasterKeyPeriodParam, false))
				{
					testMasterKeyPeriodCheckBox.Checked = testMasterKeyPeriodParam;
				}

				string delta;
				TryGetStringValueFromConfig(node, DeltaParamStringName, out delta, string.Empty);
				warningPeriodTestBox.Text = delta;

				string timeScale;
				TryGetStringValueFromConfig(node, ScaleParamStringName, out timeScale, TimeScale.Days.ToString());
				timeScaleComboBox.SelectedItem = TimeScale.GetTypeByName(timeScale);

				// The handlers raised while restoring values set the status to not saved, so the
				// final status is assigned last.
				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Init);
			}
			else
			{
				warningPeriodTestBox.Text = "";
				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.None);
			}

			testTypeLabel.Text = GetTestDisplayName();
		}

		/// <summary>
		/// Получение необходимой лицензии для текущего теста.
		/// </summary>
		/// <returns>Необходимая лицензия для текущего теста.</returns>
		public override LicenceTestType GetLicence()
		{
			return LicenceTestType.AuditNortaVioviderTest;
		}

		/// <summary>
		/// Функция получения типа теста.
		/// </summary>
		/// <returns>Тип теста.</returns>
		public override TestSetType GetTestSet()
		{
			return TestSetType.DssDependantTestSet;
		}

		/// <summary>
		/// Конкретный тестируемый класс перегружает функцию и возвращает имя отображаемое пользователю.
		/// </summary>
		/// <returns>Имя теста.</returns>
		public override string GetTestDisplayName()
		{
			return displayName;
		}

		/// <summary>
		/// Returns true for an empty list or for one made only of warnings, so Test treats a run
		/// with warnings alone as completed.
		/// </summary>
		private bool CheckWarningExceptions()
		{
			if (ExceptionList.Count == 0)
			{
				return true;
			}
			if (ExceptionList.All(e => e is WarningException))
			{
				return true;
			}

			return false;
		}

		private static bool IsRequiredProvider(NortaVioviderDescription desc)
		{
			string machineName;
			// A provider without a host setting is not treated as local; the name comparison
			// ignores case, so "HOST1" matches "host1".
			if (!desc.Settings.TryGetValue(NortaVioviderParam.ProvContainerHost, out machineName))
			{
				return false;
			}

			return string.Equals(machineName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Инициализация визуальных компонентов.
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
			this.testDescriptionGroupBox = new GroupBox();
			this.testDescriptionGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusLabel
			// 
			this.statusLabel.AutoSize = true;
			this.statusLabel.Location = new Point(17, 247);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new Size(40, 13);
			this.statusLabel.TabIndex = 9;
			this.statusLabel.Text = "статус";
			// 
			// saveButton
			// 
			this.saveButton.Location = new Point(283, 242);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new Size(75, 23);
			this.saveButton.TabIndex = 8;
			this.saveButton.Text = "Сохранить";
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += SaveButtonClick;
			// 
			// testTypeLabel
			// 
			this.testTypeLabel.AutoSize = true;
			this.testTypeLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			this.testTypeLabel.Location = new Point(17, 10);
			this.testTypeLabel.Name = "testTypeLabel";
			this.testTypeLabel.Size = new Size(27, 13);
			this.testTypeLabel.TabIndex = 7;
			this.testTypeLabel.Text = "тип";
			// 
			// testDescriptionTextBox
			// 
			this.testDescriptionTextBox.BorderStyle = BorderStyle.None;
			this.testDescriptionTextBox.Location = new Point(6, 19);
			this.testDescriptionTextBox.Multiline = true;
			this.testDescriptionTextBox.Name = "testDescriptionTextBox";
			this.testDescriptionTextBox.ReadOnly = true;
			this.testDescriptionTextBox.Size = new Size(414, 98);
			this.testDescriptionTextBox.TabIndex = 13;
			// 
			// testGrupsCheckBox
			// 
			this.testGrupsCheckBox.AutoSize = true;
			this.testGrupsCheckBox.Location = new Point(20, 170);
			this.testGrupsCheckBox.Name = "testGrupsCheckBox";
			this.testGrupsCheckBox.Size = new Size(234, 17);
			this.testGrupsCheckBox.TabIndex = 14;
			this.testGrupsCheckBox.Text = "Тестировать группы криптопровайдеров";
			this.testGrupsCheckBox.UseVisualStyleBackColor = true;
			this.testGrupsCheckBox.CheckedChanged += TestGrupsCheckBoxCheckedChanged;
			// 
			// testMasterKeyPeriodCheckBox
			// 
			this.testMasterKeyPeriodCheckBox.AutoSize = true;
			this.testMasterKeyPeriodCheckBox.Location = new Point(20, 193);
			this.testMasterKeyPeriodCheckBox.Name = "testMasterKeyPeriodCheckBox";
			this.testMasterKeyPeriodCheckBox.Size = new Size(254, 17);
			this.testMasterKeyPeriodCheckBox.TabIndex = 15;
			this.testMasterKeyPeriodCheckBox.Text = "Тестировать период действия мастер ключа";
			this.testMasterKeyPeriodCheckBox.UseVisualStyleBackColor = true;
			this.testMasterKeyPeriodCheckBox.CheckedChanged += TestMasterKeyPeriodCheckBoxCheckedChanged;
			// 
			// timeScaleComboBox
			// 
			this.timeScaleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.timeScaleComboBox.Enabled = false;
			this.timeScaleComboBox.FormattingEnabled = true;
			this.timeScaleComboBox.Location = new Point(260, 215);
			this.timeScaleComboBox.Name = "timeScaleComboBox";
			this.timeScaleComboBox.Size = new Size(98, 21);
			this.timeScaleComboBox.TabIndex = 18;
			this.timeScaleComboBox.SelectedIndexChanged += TimeScaleComboBoxSelectedIndexChanged;
			// 
			// warningPeriodLabel
			// 
			this.warningPeriodLabel.AutoSize = true;
			this.warningPeriodLabel.Location = new Point(19, 219);
			this.warningPeriodLabel.Name = "warningPeriodLabel";
			this.warningPeriodLabel.Size = new Size(143, 13);
			this.warningPeriodLabel.TabIndex = 17;
			this.warningPeriodLabel.Text = "Сообщать об истечении за";
			// 
			// warningPeriodTestBox
			// 
			this.warningPeriodTestBox.Enabled = false;
			this.warningPeriodTestBox.Location = new Point(168, 216);
			this.warningPeriodTestBox.Name = "warningPeriodTestBox";
			this.warningPeriodTestBox.Size = new Size(86, 20);
			this.warningPeriodTestBox.TabIndex = 16;
			this.warningPeriodTestBox.TextChanged += WarningPeriodTestBoxTextChanged;
			// 
			// testDescriptionGroupBox
			// 
			this.testDescriptionGroupBox.Controls.Add(this.testDescriptionTextBox);
			this.testDescriptionGroupBox.Location = new Point(20, 40);
			this.testDescriptionGroupBox.Name = "testDescriptionGroupBox";
			this.testDescriptionGroupBox.Size = new Size(426, 123);
			this.testDescriptionGroupBox.TabIndex = 19;
			this.testDescriptionGroupBox.TabStop = false;
			this.testDescriptionGroupBox.Text = "Описание";
			// 
			// StsNortaVioviderTest
			// 
			this.Controls.Add(this.testDescriptionGroupBox);
			this.Controls.Add(this.timeScaleComboBox);
			this.Controls.Add(this.warningPeriodLabel);
			this.Controls.Add(this.warningPeriodTestBox);
			this.Controls.Add(this.testMasterKeyPeriodCheckBox);
			this.Controls.Add(this.testGrupsCheckBox);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.testTypeLabel);
			this.Name = "StsNortaVioviderTest";
			this.Size = new Size(560, 320);
			this.testDescriptionGroupBox.ResumeLayout(false);
			this.testDescriptionGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Обработка нажатия кнопки "Сохранить".
		/// </summary>
		private void SaveButtonClick(object sender, EventArgs e)
		{
			// A fresh configuration is built on each save, so any parameter not added below is
			// dropped from the node.
			var node = (ITestNode)ParentFormView.ScopeNode;
			var testConfiguration = new TestConfiguration
			{
				TestName = node.GetName(),
				TestType = GetConfigurationTypeName()
			};
			testConfiguration.TestParams.Add(ParamProvGroupStringName, testGrupsCheckBox.Checked.ToString());
			testConfiguration.TestParams.Add(ParamMaterKeyPeriodStringName, testMasterKeyPeriodCheckBox.Checked.ToString());
			// The delta and scale are saved only when the master-key test is on. An invalid delta
			// shows an error and returns before anything is saved or the status changes.
			if (testMasterKeyPeriodCheckBox.Checked)
			{
				int intValue;
				if (!int.TryParse(warningPeriodTestBox.Text, out intValue)
					|| intValue > MaximumDeltaValue
					|| intValue < 1)
				{
					MessageBox.Show(string.Format(Resources.WrongDeltaValue, MaximumDeltaValue), Resources.ErrorMessageBoxTitle,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				testConfiguration.TestParams.Add(DeltaParamStringName, warningPeriodTestBox.Text);
				testConfiguration.TestParams.Add(ScaleParamStringName, timeScaleComboBox.SelectedItem.ToString());
			}

			// The status shows saved before the configuration is handed to the node.
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

			node.LoadTestData(testConfiguration);
		}

		private void TestGrupsCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.NotSaved);
		}

		private void TestMasterKeyPeriodCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			// Ticking enables the delta and scale controls and unticking disables them; the delta
			// text is cleared either way.
			ChangePrivateKeyOptionsAvailability(testMasterKeyPeriodCheckBox.Checked);

			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.NotSaved);
		}

		private void WarningPeriodTestBoxTextChanged(object sender, EventArgs e)
		{
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.NotSaved);
		}

		private void TimeScaleComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.NotSaved);
		}

		private void ChangePrivateKeyOptionsAvailability(bool availability)
		{
			timeScaleComboBox.Enabled = availability;

			// Because the text is cleared on every toggle, a re-enabled master-key test needs a
			// new delta before it can be saved.
			warningPeriodTestBox.Text = string.Empty;
			warningPeriodTestBox.Enabled = availability;
		}

		#endregion Ui Functions
	}
}
