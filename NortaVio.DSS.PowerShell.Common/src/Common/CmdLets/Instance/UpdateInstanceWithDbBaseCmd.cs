/*
 * Updates the resolved instance and its database. ConnectionInfo is rebuilt so that server and
 * database name come from the registered connection string, while the caller's backup and
 * trace-log choices are kept. Configuration-change handling is skipped, like record processing,
 * when no instance was resolved.
 */
namespace NortaVio.DSS.PowerShell.Common.CmdLets.Instance
{
    using System.Data.SqlClient;
    using System.Management.Automation;

    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Common.Utils.RegistryManagers;
    using NortaVio.DSS.PowerShell.Common.Objects;

    [AdministratorPermission]
    public abstract class UpdateInstanceWithDbBaseCmd : InstanceBaseCmd
    {
        #region Parameters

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

            // Server and database come from the registry connection string whichever parameter set
            // is used.
            var builder =
                new SqlConnectionStringBuilder(GetManager<DatabaseRegistryManager>().ConnectionString);

            switch (ParameterSetName)
            {
                case "RemoteSQLParamSet":
                    // The same rebuild as in the remove command, plus CreateBackUp and
                    // TraceLogPath.
                    ConnectionInfo = new SQLConnectionInfo
                    {
                        AsUser = ConnectionInfo.AsUser,
                        AsUserPassword = ConnectionInfo.AsUserPassword,
                        ServerName = builder.DataSource,
                        DatabaseName = builder.InitialCatalog,
                        SkipValidation = ConnectionInfo.SkipValidation,
                        AccountType = ConnectionInfo.AccountType,
                        CreateBackUp = ConnectionInfo.CreateBackUp,
                        TraceLogPath = ConnectionInfo.TraceLogPath
                    };
                    break;
                default:
                    // ConnectionInfo is optional, so an empty SQLConnectionInfo is used when it
                    // was not given, which lets CreateBackUp and TraceLogPath be read without a
                    // null reference.
                    ConnectionInfo = ConnectionInfo ?? new SQLConnectionInfo();
                    ConnectionInfo = new SQLConnectionInfo
                                     	{
                                     		ServerName = builder.DataSource,
                                     		DatabaseName = builder.InitialCatalog,
											CreateBackUp = ConnectionInfo.CreateBackUp,
											TraceLogPath = ConnectionInfo.TraceLogPath
                                     	};
                    break;
            }

            InstanceManagerBase instanceManager = GetInstanceManager();
            instanceManager.UpdateInstance();
            if (!string.IsNullOrEmpty(instanceManager.IntegratedRemoveError))
            {
                WriteWarning(instanceManager.IntegratedRemoveError);
            }
        }

        /// <summary>
        /// Calls the base handler only when an instance was resolved in BeginProcessing.
        /// </summary>
        protected override void OnConfigurationChanged()
        {
            if (!InstanceExists)
            {
                return;
            }

            base.OnConfigurationChanged();
        }
    }
}
