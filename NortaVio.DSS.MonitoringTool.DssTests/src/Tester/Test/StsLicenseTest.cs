/*
 * Checks the identity service's licenses of one chosen type and records each problem as an error
 * or a warning; the same control is also the settings panel for this test. The parameterized
 * constructor reads the saved parameters: warning period, time scale, free-user threshold, license
 * type and an optional group id. Test then opens the identity database through the registry
 * manager and gets the license list for the type. It checks each license's state and expiry, then
 * runs a free-seat check; for the two mobile-style types that check also counts subscriptions
 * expiring within the warning period. Every finding goes into ExceptionList, and the run counts as
 * completed when it holds only warnings; LoadData and SaveButtonClick read and write the same
 * parameter keys the constructor uses.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NortaVio.DSS.Common.Utils.Collections;
using NortaVio.DSS.Common.Utils.License;
using NortaVio.DSS.Common.Utils.License.IdentityService;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.Identity.EntityFramework.Entities;
using NortaVio.DSS.Identity.EntityFramework.Store;
using NortaVio.DSS.Identity.Managers;
using NortaVio.DSS.Identity.Services.Managers;
using NortaVio.DSS.Identity.Users;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Tester.Test;
using NortaVio.DSS.MonitoringTool.Tester.Test.Attributes;
using NortaVio.DSS.MonitoringTool.Properties;
using IdentityLicenseInfo = NortaVio.DSS.Common.Utils.License.IdentityService.IdentityLicenseInfo;
using License = NortaVio.DSS.Identity.EntityFramework.Entities.License;
using LicenseIdentityMethodTypes = NortaVio.DSS.Common.Utils.License.IdentityService.LicenseIdentityMethodTypes;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
	/// <summary>
	/// Test for Sts licences.
	/// </summary>
    [TestType(DisplayName = "Test DSS Identity Provider licences",
              TestGroup = "DSS Related Tests", TestGroupDescription = "Tests for dss functionality")]
    class StsLicenseTest : TestBase                 
    {
      #region private const params

      /// <summary>
      /// Имя параметра для порога количества оставшихся пользователей в лицензии.
      /// </summary>
      private const string ParamCountUserExpirationStringName = "UserCount";

      /// <summary>
      /// Имя параметра проверяемой дельты.
      /// </summary>
      private const string ParamDeltaStringName = "delta";

      /// <summary>
      /// Имя параметра временной шкалы.
      /// </summary>
      private const string ParamScaleStringName = "scale";

      /// <summary>
      /// Имя параметра типа лицензии.
      /// </summary>
    	private const string ParamLicenseTypeStringName = "type";

		  /// <summary>
		  /// Config key for the optional license group id; when it is present, only licenses of
		  /// that group are checked.
		  /// </summary>
		  private const string ParamLicenseGroupIdStringName = "licenseGroupId";
      #endregion

      /// <summary>
      /// Идентификатор метода аутентификации - Мобильный аутентификатор (аутентификация через мобильное приложение GuardTime Authenticator, на IOS, Android, Windows).
      /// </summary>
      private const int mobileAuthAuthMethodId = 9;

      /// <summary>
      /// Идентификатор метода аутентификации - MyDSS.
      /// </summary>
      private const int myDssAuthMethodId = 16;

      /// <summary>
      /// Порог количества оставшихся пользователей, при котором отправляется предупреждение.
      /// </summary>
      private readonly int userCount;

		  /// <summary>
		  /// Upper bound the save handler accepts for the warning period; the lower bound there is
		  /// 1.
		  /// </summary>
		  private const int MaximumDeltaValue = 1000;

      /// <summary>
      /// Идентификатор группы лицензий
      /// </summary>
		  protected int? licenseGroupId;

		  /// <summary>
		  /// Length of the warning period in units of CurrentScale; WarningDelta turns it into a
		  /// TimeSpan.
		  /// </summary>
		  protected int WarningDeltaIntValue;

		  /// <summary>
		  /// Selects which license list Test reads and which free-seat check it runs; it is set
		  /// only when the "type" parameter is present.
		  /// </summary>
		  private LicenseIdentityMethodTypes stsLicenseType;

		  #region controls

		  /// <summary>
		  /// Editing controls built by InitializeComponent; their change handlers only mark the
		  /// status label as changed.
		  /// </summary>
		  private TextBox licenseUserCountTextBox;
		  private Label licenseUserCountLabel;
		  private Button saveButton;
		  private Label statusLabel;
		  private Label testDescriptionLabel;
		  private TextBox testDescriptionTextBox;
		  private Label testTypeLabel;
		  private ComboBox timeScaleComboBox;
		  private Label licenseDeltaLabel;
		  private TextBox licenseDeltaTextBox;
		  private Label licenceTypeLabel;
		  private ComboBox licenceTypeComboBox;
		  private Label label1;
		  private Label licenseGroupIdLabel;
		  private TextBox licenseGroupIdTextBox;

		  #endregion

		  /// <summary>
		  /// Имя теста.
		  /// </summary>
		  private readonly string displayName = "Тест лицензий Центра Идентификации DSS";


		  /// <summary>
		  /// Текущая временная шкала
		  /// </summary>
		  protected TimeScale CurrentScale = TimeScale.Days;

		  /// <summary>
		  /// Описание теста.
		  /// </summary>
		  private readonly string friendlyDescription = Resources.StsLicenceTestTestDescription;

		  /// <summary>
		  /// Порог срока действия лицензии, при котором отправляется предупреждение. Т.е. если осталось до конца действия лицензии меньше, чем этот порог - отправляем предупреждение.
		  /// </summary>
		  protected TimeSpan WarningDelta
		  {
			  // Months are taken as 30 days and years as 365 days, so a value of 2 with Months
			  // gives 60 days and 1 with Years gives 365 days; Hours and Days map exactly.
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
					  return new TimeSpan(WarningDeltaIntValue * 30, 0, 0, 0);
				  }
				  if (CurrentScale == TimeScale.Years)
				  {
					  return new TimeSpan(WarningDeltaIntValue * 365, 0, 0, 0);
				  }
				  // Reached only for a scale other than the four handled above.
				  throw new ArgumentNullException("CurrentScale");
			  }
		  }

		  /// <summary>
		  /// Инициализация теста.
		  /// </summary>
		  /// <param name="configSettings">Параметры подключения.</param>
		  /// <param name="testConfiguration">Конфигурация теста.</param>
		  public StsLicenseTest(
          TestContainerConfiguration configSettings,
          TestConfiguration testConfiguration
        ) :
			  base(configSettings, testConfiguration)
		  {
      	// Delta and scale use the plain helpers, while group id, user count and type below use the
      	// Try variants with defaults, so those three may be absent from the configuration.
      	GetIntValueFromConfig(testConfiguration, ParamDeltaStringName, out WarningDeltaIntValue);
      	var tempStr = "";
      	GetStringValueFromConfig(testConfiguration, ParamScaleStringName, out tempStr);
      	// The scale is stored by name, as SaveButtonClick writes it from the combo box item's
      	// ToString.
      	CurrentScale = TimeScale.GetTypeByName(tempStr);

				int groupId;
				// licenseGroupId stays null when the key is missing, which turns off group
				// filtering in Test.
				if (TryGetIntValueFromConfig(testConfiguration, ParamLicenseGroupIdStringName, out groupId, 0))
				{
					licenseGroupId = groupId;
				}

		  	// A missing user count leaves the threshold at 0; zero free seats already throws, so
		  	// the plain low-seat warning then never fires.
		  	TryGetIntValueFromConfig(testConfiguration, ParamCountUserExpirationStringName, out userCount, 0);

				string typeStr;
				if (TryGetStringValueFromConfig(testConfiguration, ParamLicenseTypeStringName, out typeStr, ""))
				{
				  // Enum.Parse throws on a name that is not a LicenseIdentityMethodTypes member,
				  // so an unknown stored type makes construction fail.
				  stsLicenseType = (LicenseIdentityMethodTypes)Enum.Parse(typeof(LicenseIdentityMethodTypes), typeStr);
				}
    	}

	    /// <summary>
	    /// Builds the controls for the editor view but reads no configuration, so the fields keep
	    /// their defaults.
	    /// </summary>
	    public StsLicenseTest()
	    {
        InitializeComponent();
	    }

	    /// <inheritdoc />
		  public override void Init()
		  {
				//do nothing.
		  }

		  /// <inheritdoc />
		  public override void Test()
		  {
        // Declared outside the try so the finally block can dispose whichever of them were created
        // before a failure.
        RdnStore rdnStore = null;
        AuthMethodStore authMethodStore = null;
        IdentityProviderStore identityProviderStore = null;
        IdentityGroupStore identityGroupStore = null;
        DssRoleStore roleStore = null;
        IdentityPolicyStore policyStore = null;
        LicenseManager<DssUser, AuthnMethod, License, AuthnToken, IdentityPolicyEntity> licenseManager = null;
		    try
		    {
		      var value = "";
		      // SiteId and StsDisplayName pick the registry entry that supplies the connection
		      // string and instance id; SiteId falls back to "1".
		      if (!ContainerSettings.ContainerParams.TryGetValue("SiteId", out value))
		      {
            //Если параметр сервиса не объявлен конфигом отключения от клиентского приложения, то устанавливаем стандартное значние
            value = "1";
		      }
		      var name = ContainerSettings.ContainerParams.GetStringValue("StsDisplayName");
		      var registeryManager = new StsRegistryManager();
		      registeryManager.Init(value, name, false);
		      // All the stores and the license manager built below share this one context.
		      using (var dbContext = new DssIdentityDbContext(registeryManager.ConnectionString))
		      {
		        var tokenManager = new AuthTokenManager<AuthnToken>(new AuthTokenStore(dbContext));
		        rdnStore = new RdnStore(dbContext);
				    authMethodStore = new AuthMethodStore(dbContext);
				    identityProviderStore = new IdentityProviderStore(dbContext);
				    identityGroupStore = new IdentityGroupStore(dbContext);
				    roleStore = new DssRoleStore(dbContext);
				    policyStore = new IdentityPolicyStore(dbContext);
				    var userStore = new DssUserStore(
				      dbContext,
				      rdnStore,
				      authMethodStore,
				      identityProviderStore,
				      identityGroupStore,
				      roleStore);

            licenseManager = new LicenseManager<DssUser, AuthnMethod, License, AuthnToken, IdentityPolicyEntity>(
						  registeryManager.InstanceUniqueId,
						  userStore,
						  new LicenseStore(dbContext),
						  policyStore,
						  tokenManager,
              new DssUserManager<DssUser>(userStore),
              new Common.Notification.Managers.Stub.NotificationManagerStub()
						);

		        IList<IdentityLicenseInfo> licenses;
		        // Each license type maps to its own list on the license manager; any other value
		        // throws, and the catch block records that as a test error.
		        switch (stsLicenseType)
		        {
		          case LicenseIdentityMethodTypes.CloudCspLicense:
		            licenses = licenseManager.CloudCspLicenses;
		            break;
		          case LicenseIdentityMethodTypes.SimAuthLicense:
		            licenses = licenseManager.SimAuthLicenses;
		            break;
		          case LicenseIdentityMethodTypes.MobileAuthLicense:
		            licenses = licenseManager.MobileAuthLicenses;
		            break;
		          case LicenseIdentityMethodTypes.MyDssAuthType:
                licenses = licenseManager.MyDssAuthLicenses;
		           break;
							default:
								throw new ArgumentException(string.Format("Unexpected type [{0}]", stsLicenseType));
						}

						bool specifiedByGroupCorrectLicense = false;
		        bool atLeastOneCorrectLicense = false;//Есть ли вообще хоть одна действующая  лицензия
						// With a group id set, only that group's licenses remain, and the flag
						// turns an expired license below from an error into a warning.
						if (licenseGroupId.HasValue)
						{
							licenses = licenses.Where(l => l.LicenseGroupId == licenseGroupId).ToList();
							specifiedByGroupCorrectLicense = true;
						}

						// Thrown rather than added, so checking stops here; the catch block
						// records it as an error.
						if (licenses.Count == 0)
		        {
		          throw new Exception(Resources.NoLicenceFound);
		        }

		        foreach (var license in licenses)
		        {
              // Any license whose type is not OutOfLicense counts as valid with no date check;
              // only OutOfLicense licenses are compared with their expiry date.
              if (license.LicenseType != LicenseType.OutOfLicense)
              {
                atLeastOneCorrectLicense = true;
                continue;
              }

              //Для MobileAuth и версии DSS больше 2.0.2882 устанавливаем предупреждение, что существует ограниченная лицензия.
              if (HealthMonitorInstallationPathHelper.GetInstalledDssVersion().CompareTo(new Version("2.0.2882")) >= 0
              && stsLicenseType == LicenseIdentityMethodTypes.MobileAuthLicense)
              {
                // For MobileAuthLicense with an installed version of 2.0.2882 or later, each
                // OutOfLicense license adds this warning, so several such licenses give several
                // warnings.
                ExceptionList.Add(new WarningException(Resources.TimeLimitedMobileAuthLicence)); 
              }
		          // An expired license is an error when no group filter is set and a warning when
		          // one is.
		          if (DateTime.Now > license.ExpireDate)
		          {
		            //ошибка - выдана, но уже просрочена.
		            if (!specifiedByGroupCorrectLicense)
		            {
		              ExceptionList.Add(new Exception(string.Format(Resources.LicenseExpiredOrNotFoundError,
		                stsLicenseType,
		                license.SerialNumber)));
		            }
		            else
		            {
		              ExceptionList.Add(new WarningException(string.Format(Resources.LicenseExpiredOrNotFoundError,
		                stsLicenseType,
		                license.SerialNumber)));
		            }
		          }
		          else
		          {
		            // Example: with a 7-day period and a license ending in 3 days, now plus 7 days
		            // is past the expiry, so a warning is added but the license still counts as
		            // valid.
		            if ((DateTime.Now + WarningDelta) > license.ExpireDate)
		            {
		              //просроченной пока нет, но срок действия скоро кончится - будет предупреждение.
		              ExceptionList.Add(new WarningException(string.Format(
		                Resources.LicenseExpiredWarning,
		                stsLicenseType,
		                WarningDeltaIntValue,
		                CurrentScale,
		                license.SerialNumber)));
		              atLeastOneCorrectLicense = true;
		            }
		            else
		            {
		              //задана и просрочки пока нет, поэтому сразу считаем корректной
		              atLeastOneCorrectLicense = true;
		            }
		          }
		        }

		        // No license passed, so one error is added; the message is formatted with
		        // licenseGroupId, which is null when no group was configured.
		        if (!atLeastOneCorrectLicense)
		        {
		          ExceptionList.Add(new Exception(string.Format(
		            Resources.LicenseGroupExpiredError,
		            licenseGroupId)));
		        }

		        //Если выбранный тип лицензии - мобильная аутентификация/DSSAuth, выполняем дополнительные проверки:
		        //1 - количество субъектов
		        //2 - сроки активации/истечения учетных записей субъектов
		        //Иначе - обычная проверка количества пользователей
		        if (stsLicenseType == LicenseIdentityMethodTypes.MobileAuthLicense)
		        {
		          // The mobile-style check gets the whole filtered list, expired licenses
		          // included, plus the method id whose subscriptions it counts.
		          ValidateFreeLicenceCountMobileLicences(licenseManager, licenses, mobileAuthAuthMethodId, registeryManager.ConnectionString);
		        }
		        else if (stsLicenseType == LicenseIdentityMethodTypes.MyDssAuthType)
		        {
		          ValidateFreeLicenceCountMobileLicences(licenseManager, licenses, myDssAuthMethodId, registeryManager.ConnectionString);
		        }
                else
		        {
                  // This check sums only licenses that have not yet expired.
                  ValidateFreeLicenceCountForNonMobileAuthLicenses(licenses, licenseManager);
		        }
            }

        }
        catch (Exception ex)
        {
          // Any exception from setup, from the no-license case or from a free-seat check ends the
          // run and is stored as one error holding the exception text.
          ExceptionList.Add(new Exception(string.Format(Resources.StsLicenseTestLogError, ex)));
		    }
        finally
        {
          // Each object is disposed only if it was created, so a failure partway through setup
          // disposes just what exists.
          if (rdnStore != null)
          {
            rdnStore.Dispose();
          }
		      if (authMethodStore != null)
		      {
		        authMethodStore.Dispose();
		      }
		      if (identityProviderStore != null)
		      {
		        identityProviderStore.Dispose();
		      }
		      if (identityGroupStore != null)
		      {
		        identityGroupStore.Dispose();
		      }
		      if (roleStore != null)
		      {
		        roleStore.Dispose();
		      }
          if (licenseManager != null)
          {
            licenseManager.Dispose();
          }
          if (policyStore != null)
          {
            policyStore.Dispose();
          }

        }

	      // Completed is true when every entry is a WarningException; for example two warnings
	      // give true, while a warning plus a plain Exception give false.
	      Result.Completed = ExceptionList.Count == 0 || !ExceptionList.Any(l => !(l is WarningException));
      }

		  /// <inheritdoc />
		  public override bool MinModeSupported()
		  {
			  return false;
		  }

		  /// <inheritdoc />
		  public override void LoadData()
		  {
        testDescriptionTextBox.Text = friendlyDescription;

        // The four scales are offered in this order and Days is preselected, matching the field's
        // default.
        timeScaleComboBox.Items.Add(TimeScale.Hours);
        timeScaleComboBox.Items.Add(TimeScale.Days);
        timeScaleComboBox.Items.Add(TimeScale.Months);
        timeScaleComboBox.Items.Add(TimeScale.Years);

			  timeScaleComboBox.SelectedItem = TimeScale.Days;

			  // The save handler casts the selected item to IdentityMethodDisplayName, so these
			  // friendly ids are the items it reads back; SimAuthLicense is preselected.
			  licenceTypeComboBox.Items.Add(LicenseIdentityMethodTypes.MyDssAuthType.GetFriendlyId());
			  licenceTypeComboBox.Items.Add(LicenseIdentityMethodTypes.SimAuthLicense.GetFriendlyId());
			  licenceTypeComboBox.Items.Add(LicenseIdentityMethodTypes.MobileAuthLicense.GetFriendlyId());
			  licenceTypeComboBox.Items.Add(LicenseIdentityMethodTypes.CloudCspLicense.GetFriendlyId());

			  licenceTypeComboBox.SelectedItem = LicenseIdentityMethodTypes.SimAuthLicense.GetFriendlyId();

			  // Reads the configuration already stored on the tree node; each field is filled only
			  // if its key is present and parses.
			  var config = ((ITestNode)ParentFormView.ScopeNode).GetTestData();
			  if (config.TestParams.Count != 0)
			  {
				  var param = 0;
				  if (TryGetIntValueFromConfig(config, ParamCountUserExpirationStringName, out param, 0))
				  {
					  licenseUserCountTextBox.Text = param.ToString();
				  }
				  var warnDelta = 0;
				  if (TryGetIntValueFromConfig(config, ParamDeltaStringName, out warnDelta, 0))
				  {
					  licenseDeltaTextBox.Text = warnDelta.ToString();
				  }
				  var tempStr = "";
				  if (TryGetStringValueFromConfig(config, ParamScaleStringName, out tempStr, ""))
				  {
					  timeScaleComboBox.SelectedItem = TimeScale.GetTypeByName(tempStr);
				  }
			    string stsType;
				  LicenseIdentityMethodTypes type;
          // Enum.TryParse is used here, so an unknown stored type leaves the preselected entry
          // instead of throwing.
          if (TryGetStringValueFromConfig(config, ParamLicenseTypeStringName, out stsType, "")
            && Enum.TryParse(stsType, out type))
			    {
			      licenceTypeComboBox.SelectedItem = type.GetFriendlyId();
			    }

          var tmpGroupId = 0;
					if (TryGetIntValueFromConfig(config, ParamLicenseGroupIdStringName, out tmpGroupId, 0))
				  {
						licenseGroupIdTextBox.Text = tmpGroupId.ToString();
					}

					// Set after the fields are filled, because each assignment above fires a
					// change handler that marks the status as changed.
					statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Default);
			  }
			  else
			  {
				  // With no stored parameters the user count is cleared and the status shows that
				  // nothing is set.
				  licenseUserCountTextBox.Text = "";
				  statusLabel.Text = UpdateParamsStatus(ParamStateEnum.NotSet);
			  }

				testTypeLabel.Text = GetTestDisplayName();
		  }

		  /// <inheritdoc />
			public override LicenceTestType GetLicence()
			{
				return LicenceTestType.StsLicense;
			}

		  /// <inheritdoc />
			public override TestSetType GetTestSet()
			{
        return TestSetType.Sts;
      }

		  /// <inheritdoc />
		  public override string GetTestDisplayName()
		  {
			  return displayName;
		  }

      /// <summary>
      /// Проверка количества ссыободных лицензий для мобильных аутентификаторов
      /// </summary>
      /// <param name="licenseManager">Менеджер лицензий</param>
      /// <param name="licenses">Список лицензий</param>
      /// <param name="methodId">Идентификатор метода аутентификации</param>
      /// <param name="connectionString">Строка подключения к БД</param>
      private void ValidateFreeLicenceCountMobileLicences(LicenseManager<DssUser, AuthnMethod, License, AuthnToken,
        IdentityPolicyEntity> licenseManager, IList<IdentityLicenseInfo> licenses, int methodId, string connectionString)
      {
        // Sums over all passed licenses, expired ones included: assigned users, allowed users, and
        // whether any license allows unlimited users.
        var totalLicenseAgents = 0;
        var totalMaxLicenseAgents = 0;
        var isUsersNumberUnlimited = false;
        foreach (var license in licenses)
        {
          var licenseAgents = licenseManager.GetAssignedUsersNumber(license);
          totalLicenseAgents += licenseAgents;
          totalMaxLicenseAgents += license.MaxUsersNumber;
          isUsersNumberUnlimited |= license.IsUsersNumberUnlimited;
        }

        //Если задано неограниченное количество - не проверяем
        if (isUsersNumberUnlimited)
        {
          // A single unlimited license skips every count check, the subscription part included.
          return;
        }

        //Получаем количество свободных лицензий.
        var freeAgents = totalMaxLicenseAgents - totalLicenseAgents;
        if (freeAgents < 1)
        {
          // Zero or fewer free seats throws, so the caller's catch records an error and the later
          // checks are not reached.
          throw new Exception(String.Format(Resources.LicenseUserCountExiperdError, stsLicenseType));
        }

        #region subjectsCount Exceeded

        //Если количество свободных лицензий для мобильных аутентификаторов меньше userCount.
        if (freeAgents <= userCount)
        {
          // Example: limits of 50 and 30 with 70 users assigned leave 10 free seats; with a
          // threshold of 15, 10 is at most 15, so this warning is added.
          ExceptionList.Add(new WarningException(String.Format(Resources.LicenseUserCountExiperdWarning, stsLicenseType, userCount)));
        }
        #endregion

        #region subjectsActivation/Expiration
        // Number of subscriptions for this method whose expiry falls before now plus the warning
        // period.
        var activateInDeltaCount = GetFutureActivationsByDelta(connectionString, WarningDelta, methodId);
        // Continuing the example, 12 such subscriptions against 10 free seats add an error and
        // skip the warning below; with 3 of them, 10 is at most 3 plus 15, so only the warning
        // below is added.
        if (freeAgents < activateInDeltaCount)
        {
          ExceptionList.Add(new Exception(string.Format(
            Resources.LicenseExpiredByTimeAndUsersWarning,
            stsLicenseType,
            WarningDeltaIntValue,
            CurrentScale,
            0)));
          return;
        }
        if (freeAgents <= (activateInDeltaCount + userCount))
        {
          ExceptionList.Add(new WarningException(string.Format(
            Resources.LicenseExpiredByTimeAndUsersWarning,
            stsLicenseType,
            WarningDeltaIntValue,
            CurrentScale,
            userCount)));
        }
        #endregion
      }

      /// <summary>
      /// Opens its own SQL connection from the given string rather than using the test's database
      /// context.
      /// </summary>
      private int GetFutureActivationsByDelta(string connectionString, TimeSpan delataTimeSpan, int methodId)
      {
        using (var sqlConnection = new System.Data.SqlClient.SqlConnection())
        {
          sqlConnection.ConnectionString = connectionString;
          sqlConnection.Open();
          // Checked after Open; a closed or broken state is reported with the connection string in
          // the message.
          if (sqlConnection.State == System.Data.ConnectionState.Closed ||
              sqlConnection.State == System.Data.ConnectionState.Broken)
          {
            throw new InvalidOperationException(String.Format(Resources.DataBaseConnectError, connectionString));
          }

          int futureActCount = 0;

          using (var sqlCommand = new System.Data.SqlClient.SqlCommand())
          {
            sqlCommand.Connection = sqlConnection;
            sqlCommand.CommandText = "SELECT [UserId], [ExpirationTime] FROM [dbo].[AuthnMethodsSubscriptions]" +
                                     " WHERE AuthnMethodId = @MethodId";
            // methodId is passed as a typed parameter rather than written into the query text.
            sqlCommand.Parameters.Add("@MethodId", System.Data.SqlDbType.Int);
            sqlCommand.Parameters["@MethodId"].Value = methodId;
            var reader = sqlCommand.ExecuteReader();
            while (reader.Read())
            {
              var userId = (string)reader["UserId"];
              var expirationObject = reader["ExpirationTime"];
              // Rows with no expiry time are never counted.
              if (expirationObject != null &&
                  !(expirationObject is System.DBNull))
              {
                var expiration = (DateTime)expirationObject;
                // Past expiry times also pass this comparison, so subscriptions that have already
                // expired are counted too.
                if ((DateTime.Now + delataTimeSpan) > expiration)
                {
                  futureActCount++;
                }
              }
            }
          }

          sqlConnection.Close();

          return futureActCount;
        }
      }

      private void ValidateFreeLicenceCountForNonMobileAuthLicenses(IList<IdentityLicenseInfo> licenses,
        LicenseManager<DssUser, AuthnMethod, License, AuthnToken, IdentityPolicyEntity> licenseManager)
      {
        var totalLicenseAgents = 0;
        var totalMaxLicenseAgents = 0;
        var isUsersNumberUnlimited = false;
        // Only licenses whose expiry date is still ahead are summed, unlike the mobile-style
        // check.
        foreach (var license in licenses.Where(license => DateTime.Now < license.ExpireDate))
        {
          var licenseAgents = licenseManager.GetAssignedUsersNumber(license);
          totalLicenseAgents += licenseAgents;
          totalMaxLicenseAgents += license.MaxUsersNumber;
          isUsersNumberUnlimited |= license.IsUsersNumberUnlimited;
        }

        //Если задано неограниченное количество - не проверяем
        if (isUsersNumberUnlimited)
        {
          return;
        }

        //Получаем количество свободных лицензий.
        var freeAgents = totalMaxLicenseAgents - totalLicenseAgents;
        // As in the mobile-style check, having no free seats throws, and the caller records an
        // error.
        if (freeAgents < 1)
        {
          throw new Exception(String.Format(Resources.LicenseUserCountExiperdError, stsLicenseType));
        }

        //Если количество свободных лицензий меньше userCount.
        if (freeAgents <= userCount)
        {
          // Added when free seats are at or below the threshold, for example 4 free with a
          // threshold of 5.
          ExceptionList.Add(new WarningException(String.Format(Resources.LicenseUserCountExiperdWarning, stsLicenseType, userCount)));
        }
      }

			#region Windows Forms Designer generated code

			/// <summary>
			/// This method is required for Windows Forms designer support.
			/// Do not change the method contents inside the source code editor. The Forms designer might
			/// not be able to load this method if it was changed manually.
			/// </summary>
			private void InitializeComponent()
			{
				statusLabel = new Label();
				saveButton = new Button();
				testTypeLabel = new Label();
				licenseUserCountLabel = new Label();
				licenseUserCountTextBox = new TextBox();
				testDescriptionTextBox = new TextBox();
				testDescriptionLabel = new Label();
				timeScaleComboBox = new ComboBox();
				licenseDeltaLabel = new Label();
				licenseDeltaTextBox = new TextBox();
				licenceTypeLabel = new Label();
				licenceTypeComboBox = new ComboBox();
				label1 = new Label();
				licenseGroupIdLabel = new Label();
				licenseGroupIdTextBox = new TextBox();
				SuspendLayout();
				//
				// statusLabel
				//
				statusLabel.AutoSize = true;
				statusLabel.Location = new Point(254, 10);
				statusLabel.Name = "statusLabel";
				statusLabel.Size = new Size(40, 13);
				statusLabel.TabIndex = 9;
				statusLabel.Text = "статус";
				//
				// saveButton
				//
				saveButton.Location = new Point(373, 285);
				saveButton.Name = "saveButton";
				saveButton.Size = new Size(75, 23);
				saveButton.TabIndex = 8;
				saveButton.Text = "Сохранить";
				saveButton.UseVisualStyleBackColor = true;
				saveButton.Click += SaveButtonClick;
				//
				// testTypeLabel
				//
				testTypeLabel.AutoSize = true;
				testTypeLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
				testTypeLabel.Location = new Point(17, 10);
				testTypeLabel.Name = "testTypeLabel";
				testTypeLabel.Size = new Size(27, 13);
				testTypeLabel.TabIndex = 7;
				testTypeLabel.Text = "тип";
				//
				// licenseUserCountLabel
				//
				licenseUserCountLabel.Location = new Point(25, 227);
				licenseUserCountLabel.Name = "licenseUserCountLabel";
				licenseUserCountLabel.Size = new Size(226, 31);
				licenseUserCountLabel.TabIndex = 10;
				licenseUserCountLabel.Text = "Сообщать об окончании числа оставшихся пользователей в лицензии за";
				//
				// licenseUserCountTextBox
				//
				licenseUserCountTextBox.Location = new Point(272, 231);
				licenseUserCountTextBox.Name = "licenseUserCountTextBox";
				licenseUserCountTextBox.Size = new Size(86, 20);
				licenseUserCountTextBox.TabIndex = 11;
				licenseUserCountTextBox.TextChanged += EnrollIdTextBoxTextChanged;
				//
				// testDescriptionTextBox
				//
				testDescriptionTextBox.BorderStyle = BorderStyle.None;
				testDescriptionTextBox.Location = new Point(152, 42);
				testDescriptionTextBox.Multiline = true;
				testDescriptionTextBox.Name = "testDescriptionTextBox";
				testDescriptionTextBox.ReadOnly = true;
				testDescriptionTextBox.Size = new Size(382, 98);
				testDescriptionTextBox.TabIndex = 13;
				//
				// testDescriptionLabel
				//
				testDescriptionLabel.AutoSize = true;
				testDescriptionLabel.Location = new Point(17, 42);
				testDescriptionLabel.Name = "testDescriptionLabel";
				testDescriptionLabel.Size = new Size(57, 13);
				testDescriptionLabel.TabIndex = 12;
				testDescriptionLabel.Text = "Описание";
				//
				// timeScaleComboBox
				//
				timeScaleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
				timeScaleComboBox.FormattingEnabled = true;
				timeScaleComboBox.Location = new Point(364, 204);
				timeScaleComboBox.Name = "timeScaleComboBox";
				timeScaleComboBox.Size = new Size(84, 21);
				timeScaleComboBox.TabIndex = 21;
				timeScaleComboBox.SelectedIndexChanged += TimeScaleComboBoxSelectedIndexChanged;
				//
				// licenseDeltaLabel
				//
				licenseDeltaLabel.AutoSize = true;
				licenseDeltaLabel.Location = new Point(25, 207);
				licenseDeltaLabel.Name = "licenseDeltaLabel";
				licenseDeltaLabel.Size = new Size(226, 13);
				licenseDeltaLabel.TabIndex = 20;
				licenseDeltaLabel.Text = "Сообщать об истечении срока действия за";
				//
				// licenseDeltaTextBox
				//
				licenseDeltaTextBox.Location = new Point(272, 205);
				licenseDeltaTextBox.Name = "licenseDeltaTextBox";
				licenseDeltaTextBox.Size = new Size(86, 20);
				licenseDeltaTextBox.TabIndex = 19;
				licenseDeltaTextBox.TextChanged += LicenseDeltaTextBoxTextChanged;
				//
				// licenceTypeLabel
				//
				licenceTypeLabel.AutoSize = true;
				licenceTypeLabel.Location = new Point(25, 181);
				licenceTypeLabel.Name = "licenceTypeLabel";
				licenceTypeLabel.Size = new Size(77, 13);
				licenceTypeLabel.TabIndex = 22;
				licenceTypeLabel.Text = "Тип лицензии";
				//
				// licenceTypeComboBox
				//
				licenceTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
				licenceTypeComboBox.FormattingEnabled = true;
				licenceTypeComboBox.Location = new Point(272, 178);
				licenceTypeComboBox.Name = "licenceTypeComboBox";
				licenceTypeComboBox.Size = new Size(176, 21);
				licenceTypeComboBox.TabIndex = 23;
				licenceTypeComboBox.SelectedIndexChanged += LicenceTypeComboBoxSelectedIndexChanged;
				//
				// label1
				//
				label1.Location = new Point(364, 234);
				label1.Name = "label1";
				label1.Size = new Size(101, 16);
				label1.TabIndex = 24;
				label1.Text = "пользователей";
				//
				// licenseGroupIdLabel
				//
				licenseGroupIdLabel.AutoSize = true;
				licenseGroupIdLabel.Location = new Point(25, 260);
				licenseGroupIdLabel.Name = "licenseGroupIdLabel";
				licenseGroupIdLabel.Size = new Size(249, 13);
				licenseGroupIdLabel.TabIndex = 25;
				licenseGroupIdLabel.Text = "Идентификатор группы лицензий для проверки";
				//
				// licenseGroupIdTextBox
				//
				licenseGroupIdTextBox.Location = new Point(272, 257);
				licenseGroupIdTextBox.Name = "licenseGroupIdTextBox";
				licenseGroupIdTextBox.Size = new Size(86, 20);
				licenseGroupIdTextBox.TabIndex = 26;
				licenseGroupIdTextBox.TextChanged += licenseGroupIdTextBoxTextChanged;
				//
				// StsLicenseTest
				//
				Controls.Add(licenseGroupIdTextBox);
				Controls.Add(licenseGroupIdLabel);
				Controls.Add(label1);
				Controls.Add(licenceTypeComboBox);
				Controls.Add(licenceTypeLabel);
				Controls.Add(timeScaleComboBox);
				Controls.Add(licenseDeltaLabel);
				Controls.Add(licenseDeltaTextBox);
				Controls.Add(testDescriptionTextBox);
				Controls.Add(testDescriptionLabel);
				Controls.Add(licenseUserCountTextBox);
				Controls.Add(licenseUserCountLabel);
				Controls.Add(statusLabel);
				Controls.Add(saveButton);
				Controls.Add(testTypeLabel);
				Name = "StsLicenseTest";
				Size = new Size(560, 320);
				ResumeLayout(false);
				PerformLayout();
			}

			/// <summary>
			/// Обработчик нажатия кнопи сохранить.
			/// </summary>
			/// <param name="sender">Отправитель события.</param>
			/// <param name="e">Аргументы события.</param>
			private void SaveButtonClick(object sender, EventArgs e)
			{
			  // Checks run in order: the user count must be a positive integer, the period must be
			  // from 1 to MaximumDeltaValue, and a non-empty group id must parse as a non-negative
			  // integer; any failure shows a message and returns before anything is saved.
			  int userCountInt;
			  if (!int.TryParse(licenseUserCountTextBox.Text, out userCountInt) || userCountInt <= 0)
			  {
			    MessageBox.Show(string.Format(Resources.WrongUserCount, MaximumDeltaValue),
	              Resources.ErrorMessageBoxTitle,
	              MessageBoxButtons.OK, MessageBoxIcon.Hand);
			    return;
			  }
        
			  var node = (ITestNode)ParentFormView.ScopeNode;
				var conf = new TestConfiguration
				{
					TestName = node.GetName(),
					TestType = GetConfigurationTypeName(),
				};

			  int intValue;
			  if (!int.TryParse(licenseDeltaTextBox.Text, out intValue) || intValue > MaximumDeltaValue || intValue < 1)
			  {
          MessageBox.Show(string.Format(Resources.WrongDeltaValue, MaximumDeltaValue),
	              Resources.ErrorMessageBoxTitle,
	              MessageBoxButtons.OK, MessageBoxIcon.Hand);
			    return;
			  }

			  // Values are stored as the typed text, under the keys that the constructor and
			  // LoadData read.
			  conf.TestParams.Add(ParamDeltaStringName, licenseDeltaTextBox.Text);

			  //Если введена строка - проверяем, что ввели число, как с Int.max или 0
				if (!string.IsNullOrEmpty(licenseGroupIdTextBox.Text))
				{
				  if (!int.TryParse(licenseGroupIdTextBox.Text, out intValue) || intValue > int.MaxValue || intValue < 0)
				  {
						MessageBox.Show(string.Format(Resources.WrongDeltaValue, int.MaxValue),
			              Resources.ErrorMessageBoxTitle,
			              MessageBoxButtons.OK, MessageBoxIcon.Hand);
				    return;
				  }
				}

				// Stored even when the box is empty, so readers then find an empty value under
				// this key.
				conf.TestParams.Add(ParamLicenseGroupIdStringName, licenseGroupIdTextBox.Text);

			  conf.TestParams.Add(ParamCountUserExpirationStringName, licenseUserCountTextBox.Text);

			  // Stored as the scale's ToString text, which the constructor reads back with
			  // TimeScale.GetTypeByName.
			  conf.TestParams.Add(ParamScaleStringName, timeScaleComboBox.SelectedItem.ToString());

		    var selectedType = (IdentityMethodDisplayName)licenceTypeComboBox.SelectedItem;
			  // Stored as the enum member name, so the constructor's Enum.Parse and LoadData's
			  // Enum.TryParse can read it back.
			  conf.TestParams.Add(ParamLicenseTypeStringName, (selectedType.GetMethodType()).ToString());
				this.statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);
				// The status is marked as saved before the configuration is handed to the node.
				node.LoadTestData(conf);
			}

      /// <summary>
      /// Обработчик изменения текста контрола ввода порога количества пользователей
      /// </summary>
      /// <param name="sender">Отправитель события</param>
      /// <param name="e">Аргументы события</param>
			private void EnrollIdTextBoxTextChanged(object sender, EventArgs e)
		  {
			  // Edits only update the status label; nothing is stored until Save is clicked.
			  this.statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
		  }

      /// <summary>
      /// Обработчик изменения текста контрола ввода delta
      /// </summary>
      /// <param name="sender">Отправитель события</param>
      /// <param name="e">Аргументы события</param>
			private void LicenseDeltaTextBoxTextChanged(object sender, EventArgs e)
			{
			  this.statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
			}

      /// <summary>
      /// Обработчик изменения выбора временной шкалы
      /// </summary>
      /// <param name="sender">Отправитель события</param>
      /// <param name="e">Аргументы события</param>
			private void TimeScaleComboBoxSelectedIndexChanged(object sender, EventArgs e)
			{
			  this.statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
			}

      /// <summary>
      /// Обработчик изменнения типа проверяемых лицензий
      /// </summary>
      /// <param name="sender">Отправитель события.</param>
      /// <param name="e">Аргументы события.</param>
			private void LicenceTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
			{
				this.statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
			}

      /// <summary>
      /// Обработчик изменнения текста контрола ввода идентификатора группы лицензий.
      /// </summary>
      /// <param name="sender">Отправитель события.</param>
      /// <param name="e">Аргументы события.</param>
			private void licenseGroupIdTextBoxTextChanged(object sender, EventArgs e)
			{
				this.statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
			}

			#endregion
    }
	}
