using System.Management.Automation;
using System.Security.Principal;

using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Configuration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Instance
{
    /// <summary>Команда PowerShell, предназначенная для создания объекта SQLConnectionInfo</summary>
    /// <remarks>
    /// <para>隠</para>
    /// <para type="description">
    /// Создает объект SQLConnectionInfo. Данный объект содержит информацию, необходимую для доступа к экземпляру SQL-Сервера.
    /// </para>
    /// </remarks>
    /// <example>
    ///   <para>隠</para>
    ///   <code>PS C:/&gt; $cn = New-DssSqlConnectionInfo -ServerName "SQLServer" -DatabaseName "DB" -UseExisting
    /// PS C:/&gt; $cn.ConnectionString
    /// server=server1;initial catalog=DB;Integrated Security=SSPI</code>
    ///   <para>隠</para>
    ///   <para>
    /// Данная инструкция создает объект SQLConnectionInfo, с именем SQL-Сервера-"SQLServer" и именем базы данных- DB,
    /// при подключении используется существующая учетная запись ОС. Строка подключения формируется согласно параметрам метода, при необходимости.
    /// </para>
    /// </example>
    /// <example>
    ///   <para>隠</para>
    ///   <code>PS C:/&gt; $cn.ServerName = (Get-WMIObject 'Win32_ComputerSystem').Name
    /// PS C:/&gt; $cn.ConnectionString
    /// server=server1;initial catalog=DB;Integrated Security=SSPI</code>
    ///   <para>隠</para>
    ///   <para>
    /// Данные инструкции переопределяют имя SQL-Сервера в объекте SQLConnectionInfo, при необходимости,
    /// строка подключения дозаполняется.
    /// </para>
    /// </example>
    public class NewDssSqlConnetionInfoBaseCmd : PSCmdlet
    {
        /// <summary>Полное имя учетной записи asui-сервиса</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Имя учетной записи сервиса DSS",
                   ParameterSetName = "ExplicitServiceAccount")]
        [ValidateNotNull]
        public string ServiceAccountName;

        /// <summary>Пароль учетной записи asui-сервиса</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Пароль учетной записи сервиса DSS",
                   ParameterSetName = "ExplicitServiceAccount")]
        [ValidateNotNull]
        public string ServiceAccountPassword;

        /// <summary>Флаг, определяющий пропуск процедуры проверки компонентов для хранения логов трансляции</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Не проверять размещение SQL сервера")]
        [ValidateNotNull]
        public SwitchParameter SkipValidation;

        /// <summary>Путь до каталога, в котором аккумулируются атомарные логи, выводимые процессом обновления о выполняемых действиях</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Путь для записи трассировки обновления базы данных")]
        [ValidateNotNull]
        public string TraceLogPath;

        /// <summary>Признак указывающий на использование существующей базы данных asui-сервиса</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Использовать существующую базу данных")]
        [ValidateNotNull]
        public SwitchParameter UseExistingDB;

        /// <summary>Резервное копирование компонента хранилища экземпляра базы данных asui-сервиса</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Создавать бекап базы данных перед обновлением")]
        [ValidateNotNull]
        public SwitchParameter CreateBackUp;

        /// <summary>Имя SQL сервера</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Адрес экземпляра SQL сервера")]
        [ValidateNotNull]
        public string ServerName { get; set; }

        /// <summary>Имя базы данных asui-сервиса</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Название базы данных")]
        [ValidateNotNull]
        public string DatabaseName { get; set; }

        /// <summary>Менеджер служб SQL Server</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Имя учётной записи, от имени которой будет выполняться подключение к БД")]
        [ValidateNotNull]
        public string AsUser { get; set; }

        /// <summary>Пароль учетной записи, от имени которой будет выполняться подключение к БД</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Пароль учётной записи, от имени которой будет выполняться подключение к БД")]
        [ValidateNotNull]
        public string AsUserPassword { get; set; }

        /// <summary>Тип учетной записи администратора БД</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Тип аутентификации в экземпляре SQL сервера для учётной записи, от имени которой будет выполняться подключение к БД")]
        [ValidateNotNull]
        public SQLConnectionInfo.ServiceAccountType? AccountType { get; set; }

        /// <summary>Перевод базы данных в монопольный режим использования</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Будет ли БД переведена в SINGLE_USER режим на время обновления")]
        [ValidateNotNull]
        public SwitchParameter UseExclusiveAccessMode { get; set; }

        /// <summary>Перевод базы данных в многопользовательский режим использования</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Будет ли БД возвращена в MULTI_USER режим на время обновления")]
        [ValidateNotNull]
        public SwitchParameter RestoreAccessModeAfterError { get; set; }

        /// <summary>Инициализация обновления базы данных с использованием существующей пустой БД</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Использовать существующую пустую БД")]
        [ValidateNotNull]
        public SwitchParameter BeginUseEmpty { get; set; }

        /// <summary>Признак, предписывающий не создавать SQL-логин, используя данный экземпляр SQL-сервера.</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Не создавать SQL логин.")]
        [ValidateNotNull]
        public SwitchParameter SkipCreateLogin { get; set; }

        /// <summary>Использование механизма восстановления контрольных сумм при обновлении базы данных</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Восстановить контрольные суммы при обновлении БД")]
        [ValidateNotNull]
        public SwitchParameter RepairDatabaseChecksums { get; set; }

        /// <summary>Использовать учётную запись NetworkService</summary>
        [Parameter(Mandatory = true,
                   HelpMessage = "Использовать учётную запись NetworkService в качестве учётной записи службы",
                   ParameterSetName = "BuiltInServiceAccount")]
        [ValidateNotNull]
        public SwitchParameter UseNetworkService { get; set; }

        /// <summary>Метод обработки вызова команды</summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // Unset switches become false, and a missing AccountType becomes the enum default.
            SQLConnectionInfo inst = new SQLConnectionInfo()
            {
                AsUser = AsUser,
                AsUserPassword = AsUserPassword,
                DatabaseName = DatabaseName,
                ServerName = ServerName,
                ServiceAccountName = ServiceAccountName,
                ServiceAccountPassword = ServiceAccountPassword,
                TraceLogPath = TraceLogPath,
                UseExclusiveAccessMode = UseExclusiveAccessMode,
                BeginUseEmpty = BeginUseEmpty,
                SkipCreateLogin = SkipCreateLogin,
                RestoreAccessModeAfterError = RestoreAccessModeAfterError,

                CreateBackUp = CreateBackUp,
                SkipValidation = SkipValidation,
                UseExistingDB = UseExistingDB,
                AccountType = AccountType.GetValueOrDefault(),
                RepairDatabaseChecksums = RepairDatabaseChecksums,
            };

            // UseNetworkService belongs to its own parameter set, so it never meets an explicit
            // ServiceAccountName; the account it produces carries no password.
            if (UseNetworkService)
            {
                // Resolving the well-known SID gives the account name in the system's own language
                // instead of a fixed English string.
                SecurityIdentifier sidUser = new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null);
                string account = sidUser.Translate(typeof(NTAccount)).ToString();
                inst.ServiceAccountName = account;
            }

            WriteObject(inst);
        }
    }
}
