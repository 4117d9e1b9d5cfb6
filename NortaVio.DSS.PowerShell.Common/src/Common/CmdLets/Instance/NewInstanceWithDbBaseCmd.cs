/*
 * Extends instance creation with a database. The connection details come either from a server name
 * plus an optional database name (LocalSQLParamSet) or from a full SQLConnectionInfo
 * (RemoteSQLParamSet). A missing database name falls back to DatabaseBaseNameDefault with a
 * warning, and ConnectionInfo is settled before GetInstanceManager and AddInstance run.
 */
namespace NortaVio.DSS.PowerShell.Common.CmdLets.Instance
{
    using System;
    using System.Management.Automation;

    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Common.Utils.RegistryManagers;
    using NortaVio.DSS.PowerShell.Common.Objects;

    using Microsoft.Web.Administration;

    public abstract class NewInstanceWithDbBaseCmd : NewInstaceBaseCmd
    {
        protected abstract string DatabaseBaseNameDefault { get; }

        #region Parameters

        [Parameter(Mandatory = true, HelpMessage = "Имя SQL-сервера", ParameterSetName = "LocalSQLParamSet")]
        [Alias("sql")]
        [ValidateNotNullOrEmpty]
        public string SQLServerName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Имя базы данных экземпляра сервиса", ParameterSetName = "LocalSQLParamSet")]
        [Alias("database")]
        [ValidateNotNullOrEmpty]
        public string DBName { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Информация для подключения к SQL-Серверу", ParameterSetName = "RemoteSQLParamSet")]
        [Alias("ci")]
        [ValidateNotNull]
        public SQLConnectionInfo ConnectionInfo { get; set; }
        #endregion

        /// <summary>
        /// Replaces the base ProcessRecordOverride rather than calling it, so AddInstance runs once
        /// here.
        /// </summary>
        protected override void ProcessRecordOverride()
        {
            switch (ParameterSetName)
            {
                case "LocalSQLParamSet":
                    // DBName carries ValidateNotNullOrEmpty, so this branch catches only the case
                    // where the parameter is omitted.
                    if (string.IsNullOrEmpty(DBName))
                    {
                        DBName = DatabaseBaseNameDefault;
                        WriteWarning("Имя базы данных не было задано. Будет использовано имя по умолчанию: " + DatabaseBaseNameDefault);
                    }

                    // ConnectionInfo belongs only to RemoteSQLParamSet, so in this set it is built
                    // here from the two local parameters.
                    ConnectionInfo = new SQLConnectionInfo { ServerName = SQLServerName, DatabaseName = DBName };

                    break;

                case "RemoteSQLParamSet":
                    // Only the database name is filled in; the server and credential fields given
                    // by the caller are kept.
                    if (string.IsNullOrEmpty(ConnectionInfo.DatabaseName))
                    {
                        var connectionInfo = ConnectionInfo;
                        connectionInfo.DatabaseName = DatabaseBaseNameDefault;
                        ConnectionInfo = connectionInfo;
                        WriteWarning("Имя базы данных не было задано. Будет использовано имя по умолчанию: " + ConnectionInfo.DatabaseName);
                    }
                    break;

                default:
                    // Rejects any parameter set name other than the two declared here.
                    throw new InvalidOperationException("Набор параметров " + ParameterSetName + " не поддерживается.");
            }

            InstanceManagerBase instanceManager = GetInstanceManager();
            instanceManager.AddInstance();

            // Database and server names are taken from ConnectionInfo after defaults were applied,
            // so an omitted DBName is reported as DatabaseBaseNameDefault.
            var instanceInfo = new InstanceWithDatabaseInfo
            {
                DisplayName = instanceManager.DisplayName,
                SiteName = instanceManager.SiteName,
                ApplicationName = instanceManager.ApplicationName,
                SiteId = instanceManager.SiteId,
                IsDefault = true,
                DatabaseName = ConnectionInfo.DatabaseName,
                SqlServerName = ConnectionInfo.ServerName
            };

            WriteObject(instanceInfo);
        }
    }
}
