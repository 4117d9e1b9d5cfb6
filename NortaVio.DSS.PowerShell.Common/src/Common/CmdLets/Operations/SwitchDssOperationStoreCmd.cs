using System;
using System.Management.Automation;

using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.Operations.Configuration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Operations
{
    /// <summary>Команда PowerShell, предназначенная для смены хранилища операций asui-сервиса</summary>
    /// <remarks>
    /// <para>隠</para>
    /// <para type="description">
    /// Командлет подключает хранилище операций asui-сервиса со сменой базы данных, которые будут использоваться asui-сервисом.
    /// Подключаемая база данных не содержит данные.
    /// </para>
    /// </remarks>
    /// <example>
    ///   <para>隠</para>
    ///   <code>PS C:/&gt; Switch-DssOperationStore -SQLServerName "SQLServerName" -DBName "DssOperation1_0_0"</code>
    ///   <para>隠</para>
    ///   <para>
    /// Данная команда переопределяет параметры экземпляра сервиса взаимодействия с asui-сервисом
    /// с именем SQL-сервера- SQLServerName и именем базы данных- DssOperation1_0_0, при необходимости, создаётся база данных DssOperation1_0_0.
    /// </para>
    /// </example>
    public abstract class SwitchDssOperationStoreCmd : DssOperationStoreBaseCmd
    {
        /// <summary>
        /// Fallback database name used by both parameter sets when none is given.
        /// </summary>
        readonly string databaseBaseNameDefault = "DssOperations";

        /// <summary>Имя SQL-сервера</summary>
        [Parameter(Mandatory = true,
                   ParameterSetName = "LocalSQLParamSet",
                   HelpMessage = "Имя SQL-сервера")]
        [Alias("sql")]
        [ValidateNotNullOrEmpty]
        public string SQLServerName { get; set; }

        /// <summary>Имя базы данных экземпляра сервиса</summary>
        [Parameter(Mandatory = false,
                   ParameterSetName = "LocalSQLParamSet",
                   HelpMessage = "Имя базы данных экземпляра сервиса")]
        [Alias("database")]
        [ValidateNotNullOrEmpty]
        public string DBName { get; set; }

        /// <summary>Информация для подключения к SQL-Серверу</summary>
        [Parameter(Mandatory = true,
                   ParameterSetName = "RemoteSQLParamSet",
                   HelpMessage = "Информация для подключения к SQL-Серверу")]
        [Alias("ci")]
        [ValidateNotNull]
        public SQLConnectionInfo ConnectionInfo { get; set; }

        /// <summary>Использовать In-Memory Optimized Tables для хранения сведений об операции </summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Использовать In-Memory Optimized Tables для хранения сведений об операции")]
        [Alias("mod")]
        public SwitchParameter UseMemoryOptimizedData { get; set; }

        /// <summary>Получение информация о компоненте хранилища операций asui-сервиса</summary>
        protected override SQLConnectionInfo GetDbConnection()
        {
            switch (ParameterSetName)
            {
                case "LocalSQLParamSet":
                    // DBName carries ValidateNotNullOrEmpty, so this branch runs only when the
                    // parameter was omitted.
                    if (String.IsNullOrEmpty(DBName))
                    {
                        DBName = databaseBaseNameDefault;

                        WriteWarning("Имя базы данных не было задано. Будет использовано имя по умолчанию: " + databaseBaseNameDefault);
                    }

                    ConnectionInfo = new SQLConnectionInfo()
                    {
                        ServerName = SQLServerName,
                        DatabaseName = DBName
                    };
                    break;
                case "RemoteSQLParamSet":
                    // The default name is written into the passed object and assigned back, which
                    // also works if SQLConnectionInfo is a value type.
                    if (String.IsNullOrEmpty(ConnectionInfo.DatabaseName))
                    {
                        SQLConnectionInfo connectionInfo = ConnectionInfo;
                        connectionInfo.DatabaseName = databaseBaseNameDefault;
                        ConnectionInfo = connectionInfo;

                        WriteWarning("Имя базы данных не было задано. Будет использовано имя по умолчанию: " + ConnectionInfo.DatabaseName);
                    }

                    break;
                default:
                    throw new InvalidOperationException("Набор параметров " + ParameterSetName + " не поддерживается.");
            }

            return ConnectionInfo;
        }

        /// <summary>Метод обработки вызова команды</summary>
        /// <param name="operationsInstanceManager">Менеджер хранилища операций asui-сервиса</param>
        protected override void ProcessRecordCore(EfOperationsInstanceManager operationsInstanceManager)
        {
            operationsInstanceManager.UseMemoryOptimizedData = UseMemoryOptimizedData;
            // The new database is created and switched to before the connection string is saved; a
            // failure here leaves the saved connection unchanged.
            operationsInstanceManager.CreateAndSwitchToDb();

            SaveDbConnection(operationsInstanceManager.GetDbConnection(true));
        }

        /// <summary>Сохранение строки подключения к базе данных</summary>
        /// <param name="connectonString">Компонента подключения к базе данных</param>
        protected abstract void SaveDbConnection(string connectonString);
    }
}
