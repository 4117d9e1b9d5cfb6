namespace NortaVio.DSS.Common.Utils
{
    using Microsoft.SqlServer.Management.Common;
    using Microsoft.SqlServer.Management.Smo;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.DirectoryServices.AccountManagement;
    using System.Security.Principal;
    using System.Data.SqlClient;
    using NortaVio.DSS.Common.Utils.Properties;

    using NortaVio.DSS.Common.Utils.Native;
    using ErrorCode = System.Int32;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Менеджер для работы с конфигурацией SQL сервера.
    /// Заполняет <see cref="SQLConnectionInfo"/>, узнает тип размещения SQL сервера.
    /// 
    /// Внимание: Host администрирования DSS должен быть доменным, если управление сервером в других доменах не возможно.
    /// </summary>
    public class SqlConfigurationManager
    {
        #region Constants
        /// <summary>
        /// Типы учетных записей в представлении SQL Server.
        /// </summary>
        [ReadOnly(true)]
        public static class SQlAccountTypeLitera
        {
            /// <summary>
            /// Некорректное значение. Не определено
            /// </summary>
            public const string UNKNOWN = "<UNKNOWN>";

            /// <summary>
            /// Учетная запись Windows.
            /// Может соответствовать типу <see cref="SQLConnectionInfo.ServiceAccountType.Windows"/>.
            /// </summary>
            public const string WINDOWS = "U";

            /// <summary>
            /// Группа из Windows.
            /// Может соответствовать типу <see cref="SQLConnectionInfo.ServiceAccountType.Windows"/>.
            /// </summary>
            public const string WINDOWS_GROUP = "G";

            /// <summary>
            /// Учетная запись SQL Server.
            /// Может соответствовать типу <see cref="SQLConnectionInfo.ServiceAccountType.SqlAccount"/>.
            /// </summary>
            public const string SQL = "S";
        }

        #endregion

        #region Declarations
        #region Types
        /// <summary>
        /// Тип размещения.
        /// </summary>
        public enum DeployConfigurationType
        {
            /// <summary>
            /// Не определено
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// Локальное размещение SQL сервера.
            /// </summary>
            Local = 1,
            /// <summary>
            /// Width Auth.
            /// SQL сервер размещен на удаленном сервере без SQL Auth.
            /// Удаленный сервер, SQL сервер и рабочие сервера domain-joined (одного домена).
            /// </summary>
            RemoteHostDomainJoined = 2,

            /// <summary>
            /// SQL сервер размещен на удаленном сервере без SQL Auth. 
            /// Удаленный сервер, SQL сервер и рабочие сервера не являются domain-joined (разных доменов).
            /// </summary>
            RemoteHostStandalone = 3,

            /// <summary>
            /// Валидация считается заверешенной внеше.
            /// В таком режиме <see cref="SQLConnectionInfo.AccountType"/> определяет тип учетной записи соответствеено:
            /// <list type="bullet">
            /// <listheader>
            /// <description>Тип учетной записи</description>
            /// <description><see cref="SQLConnectionInfo.AccountType"/></description>
            /// </listheader>
            /// <item>
            /// <description>Windows</description>
            /// <description><see cref="SQLConnectionInfo.ServiceAccountType.Windows"/></description> 
            /// </item>
            /// <item>
            /// <description>SQL Account</description>
            /// <description><see cref="SQLConnectionInfo.ServiceAccountType.SqlAccount"/></description> 
            /// </item>
            /// </list>
            /// </summary>
            Skipped = 4
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Адрес SQL cервера
        /// </summary>
        private SQLConnectionInfo connInfo;

        /// <summary>
        /// Соответствует <see cref="Server.LoginMode"/>
        /// </summary>
        private ServerLoginMode sqlLoginMode = ServerLoginMode.Unknown;

        /// <summary>
        /// SQL Server NetBIOS Machine Name.
        /// </summary>
        private string sqlHostNameNetBIOS = String.Empty;

        #region Domain info of current machine

        /// <summary>
        /// Domain к которому подключен SQL сервер.
        /// </summary>
        private string sqlDomain = String.Empty;

        /// <summary>
        /// Версия SQL сервера.
        /// </summary>
        private Version sqlVersion = new Version();

        /// <summary>
        /// Домен к которому подключен текущий хост.
        /// </summary>
        /// <seealso cref="HostName"/>
        private string hostDomain = String.Empty;

        /// <summary>
        /// Признак домен которому подключен SQL сервер.
        /// </summary>
        private bool isSqlDomainJoined;

        /// <summary>
        /// Признак домен которому подключен текущий хост.
        /// </summary>
        /// <seealso cref="HostName"/>
        private bool? isHostDomainJoined;

        #endregion

        /// <summary>
        /// Признак удаленного расположения SQL сервера.
        /// </summary>
        private bool? isRemoteSQL;

        /// <summary>
        /// Тип разверывания.
        /// </summary>
        private DeployConfigurationType cfgType;

        /// <summary>
        /// Список ошибок валидации.
        /// </summary>
        private List<String> errorCollection = new List<String>();

        #endregion

        #region Public properties

        /// <summary>
        /// Возвращает объединенно сообщение об ошибок.
        /// </summary>
        /// <returns>Если ошибки отсутствуют возвращает string.Empty</returns>
        public string IntegratedError
        {
            get
            {
                // Joins messages with Environment.NewLine and adds no trailing separator; an empty
                // message adds no separator before the next one.
                if (errorCollection.Count == 0)
                {
                    return string.Empty;
                }

                string msg = string.Empty;
                foreach (string errMsg in errorCollection)
                {

                    if (!string.IsNullOrEmpty(msg))
                    {
                        msg += Environment.NewLine;
                    }
                    msg += errMsg;
                }

                return msg;
            }
        }

        /// <summary>
        /// Информация для подключения к SQL серверу.
        /// </summary>
        public SQLConnectionInfo ConnectionInfo
        {
            get
            {
                return connInfo;
            }
        }

        /// <summary>
        /// Признак удаленного расположения SQL сервера.
        /// Заполняется после успешной валидации через <see cref="ValidateConfiguration"/>.
        /// </summary>
        public bool? IsRemoteSqlServer
        {
            get
            {
                return isRemoteSQL;
            }
        }

        /// <summary>
        /// Версия SQL сервера.
        /// </summary>
        public Version SqlVersion
        {
            get
            {
                return sqlVersion;
            }
        }

        /// <summary>
        /// Тип размещения SQL сервера.
        /// </summary>
        public DeployConfigurationType DeploymentType
        {
            get
            {
                return cfgType;
            }
        }

        #endregion

        #endregion

        #region CTOR

        /// <summary>
        /// Создает экземпляр класса <see cref="SqlConfigurationManager"/>.
        /// </summary>
        /// <param name="connectionInfo">Информация для подключения к SQL серверу.</param>
        public SqlConfigurationManager(SQLConnectionInfo connectionInfo)
        {
            connInfo = connectionInfo;
        }

        #endregion

        #region API

        /// <summary>
        /// Возвращает строку подключения к базе данных.
        /// </summary>
        /// <param name="dbName">Имя базы данных.</param>
        /// <returns>Строка подключения к базе данных.</returns>
        /// <seealso cref="GetServiceConnectionStringForDatabase"/>
        public string GetUserConnectionStringForDatabase(string dbName = null)
        {
            return GetConnectionStringForDatabase(connInfo.AsUser, connInfo.AsUserPassword, dbName);
        }

        /// <summary>
        /// Возвращает строку подключения к базе данных службой администрирования DSS.
        /// </summary>
        /// <param name="dbName">Имя базы данных.</param>
        /// <returns>Строка подключения к базе данных.</returns>
        /// <seealso cref="GetUserConnectionStringForDatabase"/>
        public string GetServiceConnectionStringForDatabase(string dbName = null)
        {
            return GetConnectionStringForDatabase(connInfo.ServiceAccountName, connInfo.ServiceAccountPassword, dbName);
        }

        /// <summary>
        /// Выполняет проверку конфигурации SQL сервера кроме учетной записи службы на веб-сервере.
        /// Данный метод используется для валидации конфигурации при подключении пользователя.
        /// </summary>
        /// <returns>Значение, указывающее, что конфигурация SQL сервера верна.</returns>
        public bool ValidateUserOnlyConfiguration()
        {
            // Each call clears errors, remoteness and deployment type, so the results of a failed
            // run never carry over into the next one.
            errorCollection.Clear();
            isRemoteSQL = null;
            cfgType = DeployConfigurationType.Unknown;

            try
            {
                // RecognizeConfiguration connects to the server and throws on a bad login mode, a
                // bad version or a missing password. Every such exception becomes one error, and
                // validation stops.
                cfgType = RecognizeConfiguration();
            }
            catch (Exception e)
            {
                // На этом этапе трактуем такие исключения как кривые данные для доступа к SQL серверу.
                // Критические исключения требующие прерывания логики валидации, = не предусмотрены.
                errorCollection.Add(e.Message);

                return false;
            }

            switch (cfgType)
            {
                case DeployConfigurationType.Local:
                    // Локальный SQL сервер.
                    isRemoteSQL = false;
                    // A local server always gets Windows authentication here, whatever AccountType
                    // held before, because recognition has already required integrated login mode.
                    connInfo.AccountType = SQLConnectionInfo.ServiceAccountType.Windows;
                    break;

                case DeployConfigurationType.RemoteHostDomainJoined:
                    isRemoteSQL = true;
                    if (connInfo.AccountType == SQLConnectionInfo.ServiceAccountType.Undefined)
                    {
                        // На данном этапе проще сконфигурировать процесс на стороне создания конфигурации,
                        // для нормального приема данных по службе, ошибка сюда попадать не должна.
                        connInfo.AccountType = SQLConnectionInfo.ServiceAccountType.Windows;
                    }

                    break;

                case DeployConfigurationType.RemoteHostStandalone:
                    isRemoteSQL = true;
                    if (connInfo.AccountType == SQLConnectionInfo.ServiceAccountType.Undefined)
                    {
                        // На данном этапе проще сконфигурировать процесс на стороне создания конфигурации,
                        // для нормального приема данных по службе, ошибка сюда попадать не должна.
                        connInfo.AccountType = SQLConnectionInfo.ServiceAccountType.SqlAccount;
                    }

                    // A remote host outside the domain needs an explicit SQL login, because
                    // integrated authentication cannot cross that boundary.
                    if (String.IsNullOrEmpty(connInfo.AsUser))
                    {
                        errorCollection.Add(Resources.ErrMsgRemoteStandAloneSQLAsUserReq);
                    }

                    break;

                case DeployConfigurationType.Skipped:
                    // Влидация скипнута на вьюшном этапе.
                    // Валидация не обязательна ни на этом этапе, ни на сервисе создания СУБД,
                    // но необходимо иметь по минимуму рабочую конфигурацию для подключения.
                    // Учитывая потерю статуса доменности ужесточать или снимать контроль тяжело,
                    // поэтому смещаем это в неотслеживаемую область.

                    // Учетная запись Windows вполне подойдет для сравнения типа аутентификации.
                    isRemoteSQL = true;
                    // In Skipped mode the deployment type is not checked, so the only check is
                    // that the declared account type is compatible with the server login mode. An
                    // Unknown login mode fails both branches.
                    switch (connInfo.AccountType)
                    {
                        case SQLConnectionInfo.ServiceAccountType.Windows:
                            if (sqlLoginMode == ServerLoginMode.Normal || sqlLoginMode == ServerLoginMode.Unknown)
                            {
                                errorCollection.Add(Resources.ErrMsgWinAuthRequired);
                            }
                            break;

                        case SQLConnectionInfo.ServiceAccountType.SqlAccount:
                            if (sqlLoginMode == ServerLoginMode.Integrated || sqlLoginMode == ServerLoginMode.Unknown)
                            {
                                errorCollection.Add(Resources.ErrMsgSQLAuthRequired);
                            }
                            break;

                        default:
                            errorCollection.Add(Resources.ErrMsgServiceAccountTypeNotSet);
                            break;
                    }
                    break;

                default:
                    // This is reached only for Unknown, meaning recognition returned without
                    // setting a type.
                    errorCollection.Add(string.Format("Не удалось определить тип размещения SQL. {0}.", cfgType));
                    break;
            }

            return errorCollection.Count == 0;
        }

        /// <summary>
        /// Выполняет проверку конфигурации SQL сервера.
        /// Данный метод используется для валидации конфигурации при установке.
        /// </summary>
        /// <returns>Значение, указывающее, что конфигурация SQL сервера верна.</returns>
        public bool ValidateConfiguration()
        {
            // Same reset as in the user-only check. This variant also validates the service
            // account of the administration service.
            errorCollection.Clear();
            isRemoteSQL = null;
            cfgType = DeployConfigurationType.Unknown;

            try
            {
                cfgType = RecognizeConfiguration();
            }
            catch (Exception e)
            {
                // На этом этапе трактуем такие исключения как кривые данные для доступа к SQL серверу.
                // Критические исключения требующие прерывания логики валидации, = не предусмотрены.
                errorCollection.Add(e.Message);

                return false;
            }

            switch (cfgType)
            {
                case DeployConfigurationType.Local:
                    // Локальный SQL сервер.
                    isRemoteSQL = false;
                    connInfo.AccountType = SQLConnectionInfo.ServiceAccountType.Windows;

                    break;

                case DeployConfigurationType.RemoteHostDomainJoined:
                    isRemoteSQL = true;
                    if (connInfo.AccountType == SQLConnectionInfo.ServiceAccountType.Undefined)
                    {
                        // На данном этапе проще сконфигурировать процесс на стороне создания конфигурации,
                        // для нормального приема данных по службе, ошибка сюда попадать не должна.
                        connInfo.AccountType = SQLConnectionInfo.ServiceAccountType.Windows;
                    }

                    // An account that is set but cannot be found adds its own error inside
                    // IsWindowsAccountExists, such as a missing IIS_IUSRS membership, next to the
                    // generic not-exists message.
                    if (String.IsNullOrEmpty(connInfo.ServiceAccountName))
                    {
                        errorCollection.Add(Resources.ErrMsgServiceAccountNotSet);
                    }
                    else if (!IsWindowsAccountExists(connInfo.ServiceAccountName))
                    {
                        // Проверка принадлежности к IIS_IUSRS.
                        errorCollection.Add(
                            string.Format(Resources.ErrMsgServiceAccountNotExists,
                                            connInfo.ServiceAccountName, Environment.UserDomainName));
                    }
                    break;

                case DeployConfigurationType.RemoteHostStandalone:
                    isRemoteSQL = true;
                    if (connInfo.AccountType == SQLConnectionInfo.ServiceAccountType.Undefined)
                    {
                        // На данном этапе проще сконфигурировать процесс на стороне создания конфигурации,
                        // для нормального приема данных по службе, ошибка сюда попадать не должна.
                        connInfo.AccountType = SQLConnectionInfo.ServiceAccountType.SqlAccount;
                    }

                    if (String.IsNullOrEmpty(connInfo.AsUser))
                    {
                        errorCollection.Add(Resources.ErrMsgRemoteStandAloneSQLAsUserReq);
                    }

                    break;

                case DeployConfigurationType.Skipped:
                    // Влидация скипнута на вьюшном этапе.
                    // Валидация не обязательна ни на этом этапе, ни на сервисе создания СУБД,
                    // но необходимо иметь по минимуму рабочую конфигурацию для подключения.
                    // Учитывая потерю статуса доменности ужесточать или снимать контроль тяжело,
                    // поэтому смещаем это в неотслеживаемую область.

                    isRemoteSQL = true;

                    // Служба администрирования ДОЛЖНА работать из под доменного пользователя ВСЕГДА,
                    // так как нужен доступ к удаленным ресурсам по протоколу Kerberos, NTLM не поддерживает
                    // многоуровневую делегацию.

                    if (String.IsNullOrEmpty(connInfo.ServiceAccountName))
                    {
                        // Минимально необходмо указать учетную запись для службы администрирования
                        // доступ к ресурсам настраивается отдельно.
                        errorCollection.Add(Resources.ErrMsgAnyServiceAccountNotSet);
                    }

                    // This check runs even when the service account name is empty, so both errors
                    // can be reported together.
                    switch (connInfo.AccountType)
                    {
                        case SQLConnectionInfo.ServiceAccountType.Windows:
                            // Обработка только на случай явной подмены через Web.config,
                            // данная комбинация недоступна через мастер.
                            if (sqlLoginMode == ServerLoginMode.Normal || sqlLoginMode == ServerLoginMode.Unknown)
                            {
                                errorCollection.Add(Resources.ErrMsgWinAuthRequired);
                            }

                            // Далее не проверяем доступ к ресурса. Считаем, что будет изменена конфигурация 
                            // в процессе работы, либо будет использован impersonation, таким образом,
                            // исключим из диагностики ошибочные сообщения при подкластеризации DSS.

                            break;

                        case SQLConnectionInfo.ServiceAccountType.SqlAccount:
                            // Обработка только на случай явной подмены через Web.config,
                            // данная комбинация недоступна через мастер.
                            if (sqlLoginMode == ServerLoginMode.Integrated || sqlLoginMode == ServerLoginMode.Unknown)
                            {
                                errorCollection.Add(Resources.ErrMsgSQLAuthRequired);
                            }

                            break;

                        default:
                            errorCollection.Add(Resources.ErrMsgServiceAccountTypeNotSet);
                            break;
                    }

                    break;
                default:
                    errorCollection.Add(string.Format("Не удалось определить тип размещения SQL. {0}.", cfgType));
                    break;
            }

            return errorCollection.Count == 0;
        }

        /// <summary>
        /// Задает SQL учетную запись.
        /// </summary>
        /// <param name="accountName">Имя учетной SQL записи.</param>
        /// <param name="accountPwd">Пароль от учетной SQL записи.</param>
        public void SetSqlServiceAccount(string accountName, string accountPwd)
        {
            // The account type must already be SqlAccount, so validation or the caller has to set
            // it before this is called.
            if (connInfo.AccountType != SQLConnectionInfo.ServiceAccountType.SqlAccount)
            {
                throw new ArgumentException(Resources.ErrMsgSetSQLAccountForNonSQLAuth);
            }

            if (String.IsNullOrEmpty(accountName) || String.IsNullOrEmpty(accountPwd))
            {
                throw new ArgumentException(Resources.ErrMsgSQLAccountNotSet);
            }

            // Данные обработаны верно, сохраняем.
            connInfo.ServiceAccountName = accountName;
            connInfo.ServiceAccountPassword = accountPwd;
        }

        /// <summary>
        /// Задает учетную запись Windows.
        /// </summary>
        /// <param name="accountName">Имя учетной записи Windows.</param>
        public void SetWinServiceAccount(string accountName)
        {
            if (connInfo.AccountType != SQLConnectionInfo.ServiceAccountType.Windows)
            {
                throw new ArgumentException(Resources.ErrMsgSetWinAccountForNonWinAuth);
            }

            if (String.IsNullOrEmpty(accountName))
            {
                throw new ArgumentException(Resources.ErrMsgWinAccountNotSet);
            }

            // The lookup may add entries to errorCollection as a side effect, even though this
            // method throws instead of returning false.
            if (!IsWindowsAccountExists(accountName))
            {
                throw new ArgumentException(string.Format(Resources.ErrMsgServiceWinAccountNotExists, accountName));
            }

            // Данные обработаны верно, сохраняем.
            connInfo.ServiceAccountName = accountName;
        }

        #endregion

        #region Workers

        /// <summary>
        /// Выполняет попытку определить тип конфигурации и данные для подключения к удаленному SQL серверу.
        /// </summary>
        /// <returns>Тип размещения.</returns>
        private DeployConfigurationType RecognizeConfiguration()
        {
            // The connection happens before the skip check, so even Skipped mode needs a reachable
            // server and fills in the login mode and version used later.
            CollectSqlServerInfo();

            if (ConnectionInfo.SkipValidation)
            {
                return DeployConfigurationType.Skipped;
            }

            // Определяем расположение SQLсервера.
            string localMachine = Environment.MachineName;
            // A server counts as local when its physical NetBIOS name matches this machine name,
            // ignoring case. Aliases or FQDN instance names do not change the result.
            if (sqlHostNameNetBIOS.Equals(localMachine, StringComparison.InvariantCultureIgnoreCase))
            {
                if (sqlLoginMode == ServerLoginMode.Normal || sqlLoginMode == ServerLoginMode.Unknown)
                {
                    throw new InvalidOperationException(Resources.ErrMsgSqlConnInfoSameHostWinAuthReq);
                }

                return DeployConfigurationType.Local;
            }

            // Не забываем считать параметры текущего хоста.
            hostDomain = String.Empty;
            // The host's domain membership is cached here, so IsWindowsAccountExists can later
            // skip a second lookup.
            isHostDomainJoined = IsDomainJoined(null, out hostDomain);

            // The case is domain-joined only when both machines are joined to the same domain.
            // Anything else, including a workgroup host, is treated as standalone and requires SQL
            // authentication.
            if (isHostDomainJoined.Value && isSqlDomainJoined && hostDomain.Equals(sqlDomain, StringComparison.InvariantCultureIgnoreCase))
            {
                if (sqlLoginMode == ServerLoginMode.Normal || sqlLoginMode == ServerLoginMode.Unknown)
                {
                    throw new InvalidOperationException(Resources.ErrMsgSqlConnInfoSameDomainWinAuthReq);
                }

                return DeployConfigurationType.RemoteHostDomainJoined;
            }
            else
            {
                if (sqlLoginMode == ServerLoginMode.Integrated || sqlLoginMode == ServerLoginMode.Unknown)
                {
                    throw new InvalidOperationException(Resources.ErrMsgSqlConnInfoDifferentHostsSQLAuthReq);
                }

                return DeployConfigurationType.RemoteHostStandalone;
            }
        }

        /// <summary>
        /// Читает информацию с SQL сервера.
        /// </summary>
        private void CollectSqlServerInfo()
        {
            if (string.IsNullOrEmpty(ConnectionInfo.ServerName))
            {
                throw new ArgumentException("Не задано имя экземпляра SQL сервера.");
            }

            Server db = new Server(ConnectionInfo.ServerName);
            try
            {
                // With no AsUser the SMO connection keeps its default secure login, meaning the
                // current Windows identity.
                if (!String.IsNullOrEmpty(ConnectionInfo.AsUser))
                {
                    if (String.IsNullOrEmpty(ConnectionInfo.AsUserPassword))
                    {
                        throw new ArgumentException(
                            string.Format(
                                "Не задан пароль для учетной записи [{0}].", ConnectionInfo.AsUser));
                    }

                    db.ConnectionContext.LoginSecure = false;
                    db.ConnectionContext.Login = ConnectionInfo.AsUser;
                    db.ConnectionContext.Password = ConnectionInfo.AsUserPassword;
                }

                db.ConnectionContext.Connect();
                // These values are read while the connection is open. The finally block below
                // disconnects whether or not a later check throws.
                sqlLoginMode = db.LoginMode;
                sqlVersion = db.Version;

                // Доп. проверки
                if (sqlVersion < new Version(10, 50))
                {
                    // The minimum accepted version is 10.50. For example, 10.0 is rejected and
                    // reported as "10.0".
                    throw new ArgumentException(
                        String.Format(Resources.ErrMsgInvalidSQLVersion, sqlVersion.ToString(2)));
                }

                // Требуется для обработки перезапуска через скрипт Update.cmd.
                sqlHostNameNetBIOS = db.ComputerNamePhysicalNetBIOS;
                // The domain is looked up by the SQL host's NetBIOS name. A null host name asks
                // about the local machine, as RecognizeConfiguration does.
                isSqlDomainJoined = IsDomainJoined(sqlHostNameNetBIOS, out sqlDomain);
            }
            finally
            {
                if (db.ConnectionContext.IsOpen)
                {
                    db.ConnectionContext.Disconnect();
                }
            }
        }

        /// <summary>
        /// Возвращает признак доменности указанного узла.
        /// Поддерживает только доменную организацию <see cref="P:Environment.UserDomainName"/>.
        /// </summary>
        /// <param name="hostName">Сетевое имя стороннего хоста. NetBios или FQDN.</param>
        /// <param name="domain">Доменное имя</param>
        /// <returns>Признак доменности хоста.</returns>
        private bool IsDomainJoined(string hostName, out string domain)
        {
            domain = string.Empty;
            Constants.NetJoinStatus joinStatus = Constants.NetJoinStatus.NetSetupUnknownStatus;
            IntPtr lpNameBuffer = IntPtr.Zero;

            ErrorCode ret = Methods.NetGetJoinInformation(
                hostName,
                out lpNameBuffer,
                out joinStatus);

            // The buffer is freed whenever it was returned, even if the call failed, and the name
            // is copied before the free.
            if (lpNameBuffer != IntPtr.Zero)
            {
                domain = Marshal.PtrToStringUni(lpNameBuffer);
                Methods.NetApiBufferFree(lpNameBuffer);
            }

            if (ret != Constants.NERR_Success)
            {
                return false;
            }

            // Only NetSetupDomainName counts as joined. Workgroup or unjoined status returns false
            // but may still fill domain with the workgroup name.
            if (joinStatus == Constants.NetJoinStatus.NetSetupDomainName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Возвращает признак существования указанной учетной записи пользователя в Windows.
        /// При работе в доменном режиме выполняет поиск учетной записи в домене.
        /// При произвоздении поиска учетной записи в домене не оценивает наличие учетной записи в локальной системе.
        /// 
        /// Наличичие пользователя не является достаточным условием разрешения входа в систему.
        /// Пользователь должен входить в группу IIS_IUSRS.
        /// </summary>
        /// <param name="samAccountName">Пред-Windows 2000 имя пользователя.</param>
        /// <returns>Признак существования учетной записи.</returns>
        private bool IsWindowsAccountExists(string samAccountName)
        {
            try
            {
                NTAccount account = new NTAccount(samAccountName);
                try
                {
                    // A successful SID translation is enough, and it skips the IIS_IUSRS
                    // membership check below.
                    SecurityIdentifier result = account.Translate(typeof(SecurityIdentifier)) as SecurityIdentifier;
                    if (result != null)
                    {
                        return true;
                    }
                }
                catch
                {
                    // Пропустим преобразование и попробуем найти у через поиск в AD.
                }

                if (!isHostDomainJoined.HasValue)
                {
                    // В противном случае оно было считано ранее.
                    hostDomain = String.Empty;
                    isHostDomainJoined = IsDomainJoined(null, out hostDomain);
                }

                // Через поиск в AD.
                ContextType contextType = ContextType.Machine;
                string bindingContext = null;
                IdentityType identityType = IdentityType.Name;
                if (isHostDomainJoined.Value)
                {
                    contextType = ContextType.Domain;
                    bindingContext = Environment.UserDomainName;
                    identityType = IdentityType.SamAccountName;
                }

                using (var context = new PrincipalContext(contextType, bindingContext))
                {
                    // Защита от case-sensitive.
                    using (Principal userPrincipal = Principal.FindByIdentity(context, identityType, samAccountName))
                    {
                        if (userPrincipal == null)
                        {
                            return false;
                        }

                        // Проверка на скип согласована, хоть и противоречиво.
                        // Это оставлено на случай, если мы скипаем валидацию,
                        // но по какой-то причине делать запись в случае непрохождения валидации не требуется.
                        if (!ConnectionInfo.SkipValidation && !userPrincipal.IsMemberOf(context, IdentityType.Name, "IIS_IUSRS"))
                        {
                            errorCollection.Add(string.Format(Resources.ErrMsgAccountNotInIISGroup, samAccountName, Resources.IISGroupName, Resources.IISGroupName));
                            return false;
                        }

                        return true;
                    }
                }

            }
            catch (Exception e)
            {
                // Any lookup failure, including directory access errors, is reported as an error
                // with the exception text and counts as not found.
                errorCollection.Add(String.Format(Resources.ErrMsgWinAccountValidationFailed, samAccountName, e.Message));

                return false;
            }

        }

        /// <summary>
        /// Возвращает строку подключения к базе данных.
        /// </summary>
        /// <param name="sqlAccountName">Имя учетной записи SQL сервера (SQL аутентификация).</param>
        /// <param name="sqlPassword">Пароль от учетной записи SQL (SQL аутентификация).</param>
        /// <param name="dbName">Имя базы данных.</param>
        /// <returns>Строка подключения к базе данных.</returns>
        private string GetConnectionStringForDatabase(string sqlAccountName, string sqlPassword, string dbName = null)
        {
            var bldr = new SqlConnectionStringBuilder();
            bldr.DataSource = ConnectionInfo.ServerName;

            // Сначала приоритетно на входе (звнечение, ручная подмена).
            if (!string.IsNullOrEmpty(dbName))
            {
                bldr.InitialCatalog = dbName;
            }
            else
            {
                bldr.InitialCatalog = ConnectionInfo.DatabaseName;
            }

            // DeploymentType is set only by a validation call. Without one it stays Unknown and
            // this method throws.
            switch (DeploymentType)
            {
                case DeployConfigurationType.Local:
                case DeployConfigurationType.RemoteHostDomainJoined:
                    // Integrated security ignores the passed account and password.
                    bldr.PersistSecurityInfo = false;
                    bldr.IntegratedSecurity = true;
                    break;
                case DeployConfigurationType.RemoteHostStandalone:
                    bldr.UserID = sqlAccountName;
                    bldr.Password = sqlPassword;
                    break;
                case DeployConfigurationType.Skipped:
                    // Невоможно определить, так как валидация не выполнялась.
                    switch (connInfo.AccountType)
                    {
                        case SQLConnectionInfo.ServiceAccountType.Windows:
                            bldr.PersistSecurityInfo = false;
                            bldr.IntegratedSecurity = true;
                            break;

                        case SQLConnectionInfo.ServiceAccountType.SqlAccount:
                            bldr.UserID = sqlAccountName;
                            bldr.Password = sqlPassword;
                            break;

                        default:
                            throw new InvalidOperationException(Resources.ErrMsgCreateUsrConnStrValidationSkippedUmbigious);
                    }

                    break;
                case DeployConfigurationType.Unknown:
                    throw new InvalidOperationException(Resources.ErrMsgCreateUsrConnStrUnknownDeployType);
                default:
                    throw new InvalidOperationException(string.Format(Resources.ErrMsgCreateUsrConnStrInvalidDeployType, DeploymentType));
            }

            return bldr.ConnectionString;
        }


        #endregion

    }
}
