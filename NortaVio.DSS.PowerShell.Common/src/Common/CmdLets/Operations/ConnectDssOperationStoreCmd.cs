using System;
using System.Management.Automation;

using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.Operations.Configuration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Operations
{
    /// <summary>Команда PowerShell, предназначенная для подключения хранилища операций asui-сервиса</summary>
    /// <remarks>
    /// <para>隠</para>
    /// <para type="description">
    /// Подключает хранилище операций asui-сервиса, переданный посредством параметра
    /// в командной строке/конвейере. Изменения записываются во внутренние конфигурационные файлы, ответственные за доступ к хранилищу.
    /// </para>
    /// </remarks>
    /// <example>
    ///   <para>隠</para>
    ///   <code>PS C:/&gt; $ConnectionInfo = New-DssSqlConnectionInfo -ServerName "SQLServerName" -DatabaseName dsstest -UseExistingDB
    /// PS C:/&gt; Connect-DssOperationsStore -Verbose -ConnectionInfo $ConnectionInfo</code>
    ///   <para>隠</para>
    ///   <para>
    /// Данная команда переопределяет подключение asui-сервиса к указанному хранилищу.
    /// Сервер SQLServerName, при необходимости, обновляется.
    /// </para>
    /// </example>
    public abstract class ConnectDssOperationStoreCmd : DssOperationStoreBaseCmd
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
                    // DBName carries ValidateNotNullOrEmpty, so this branch is reached only when
                    // the parameter was omitted.
                    if (String.IsNullOrEmpty(DBName))
                    {
                        DBName = databaseBaseNameDefault;

                        WriteWarning("Имя базы данных не было задано. Будет использовано имя по умолчанию: " + databaseBaseNameDefault);
                    }


                    // Replaces any ConnectionInfo so that later steps read a single object
                    // whatever parameter set was used.
                    ConnectionInfo = new SQLConnectionInfo()
                    {
                        ServerName = SQLServerName,
                        DatabaseName = DBName
                    };
                    break;
                case "RemoteSQLParamSet":
                    // The default name is written into the object that was passed in; the copy and
                    // assignment back also keep this working if SQLConnectionInfo is a value type.
                    if (String.IsNullOrEmpty(ConnectionInfo.DatabaseName))
                    {
                        SQLConnectionInfo connectionInfo = ConnectionInfo;
                        connectionInfo.DatabaseName = databaseBaseNameDefault;
                        ConnectionInfo = connectionInfo;

                        WriteWarning("Имя базы данных не было задано. Будет использовано имя по умолчанию: " + ConnectionInfo.DatabaseName);
                    }

                    break;
                default:
                    // Reached only if a new parameter set is added without a branch here.
                    throw new InvalidOperationException("Набор параметров " + ParameterSetName + " не поддерживается.");
            }

            return ConnectionInfo;
        }

        /// <summary>Метод обработки вызова команды</summary>
        /// <param name="operationsInstanceManager">Менеджер хранилища операций asui-сервиса</param>
        protected override void ProcessRecordCore(EfOperationsInstanceManager operationsInstanceManager)
        {
            // Must be set before AddInstance, which creates the storage.
            operationsInstanceManager.UseMemoryOptimizedData = UseMemoryOptimizedData;
            operationsInstanceManager.AddInstance();

            // The connection string is saved only after AddInstance succeeds, so a failed connect
            // leaves the old setting in use.
            SaveDbConnection(operationsInstanceManager.GetDbConnection(true));
        }

        /// <summary>Сохранение строки подключения к базе данных</summary>
        /// <param name="connectonString">Компонента подключения к базе данных</param>
        protected abstract void SaveDbConnection(string connectonString);
    }
}
