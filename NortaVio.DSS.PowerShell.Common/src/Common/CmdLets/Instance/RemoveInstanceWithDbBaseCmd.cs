/*
 * Removes the resolved instance as RemoveInstanceBaseCmd does, but first rebuilds ConnectionInfo
 * so that its server and database name come from the connection string held by
 * DatabaseRegistryManager rather than from the caller.
 */
namespace NortaVio.DSS.PowerShell.Common.CmdLets.Instance
{
    using System.Data.SqlClient;
    using System.Management.Automation;

    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Common.Utils.RegistryManagers;

    public abstract class RemoveInstanceWithDbBaseCmd : InstanceBaseCmd
    {
        #region Parameters

        [Parameter(Mandatory = true, HelpMessage = "Флаг, отвечающий за удаление базы данных экземпляра сервиса")]
        public bool DeleteDB { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Информация для подключения к SQL Серверу", ParameterSetName = "RemoteSQLParamSet")]
        [Alias("ci")]
        [ValidateNotNull]
        public SQLConnectionInfo ConnectionInfo { get; set; }
        #endregion

        protected override void ProcessRecordOverride()
        {
            if (!InstanceExists)
            {
                return;
            }

            // Parsed with SqlConnectionStringBuilder: "Data Source=sql01;Initial Catalog=DssDb"
            // gives DataSource "sql01" and InitialCatalog "DssDb".
            var builder =
                new SqlConnectionStringBuilder(GetManager<DatabaseRegistryManager>().ConnectionString);

            switch (ParameterSetName)
            {
                // Keeps the caller's account, password, account type and validation flag, but
                // overrides server and database with the registered values.
                case "RemoteSQLParamSet":
                    ConnectionInfo = new SQLConnectionInfo
                    {
                        AsUser = ConnectionInfo.AsUser,
                        AsUserPassword = ConnectionInfo.AsUserPassword,
                        ServerName = builder.DataSource,
                        DatabaseName = builder.InitialCatalog,
                        SkipValidation = ConnectionInfo.SkipValidation,
                        AccountType = ConnectionInfo.AccountType,
                    };
                    break;
                // Outside the remote set only server and database are filled in; the other fields
                // keep their defaults.
                default:
                    ConnectionInfo = new SQLConnectionInfo
                    {
                        ServerName = builder.DataSource,
                        DatabaseName = builder.InitialCatalog
                    };
                    break;
            }

            InstanceManagerBase instanceManager = GetInstanceManager();
            instanceManager.RemoveInstance();
            if (!string.IsNullOrEmpty(instanceManager.IntegratedRemoveError))
            {
                WriteWarning(instanceManager.IntegratedRemoveError);
            }
        }
    }
}
