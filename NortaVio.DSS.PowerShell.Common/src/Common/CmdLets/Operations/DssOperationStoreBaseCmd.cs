/*
 * Base class for the operation store commands. Begin processing resolves the configuration,
 * registry and IIS managers from the service container and stops fatally if any is missing. It
 * then gets connection details from the subclass and fills in the SQL accounts. Record processing
 * builds an EfOperationsInstanceManager from the instance ID, ServiceType and those details and
 * hands it to ProcessRecordCore. Both overrides are sealed, so subclasses customize only through
 * GetDbConnection, ServiceType, SetAccountForConnection and ProcessRecordCore.
 */
using System;
using System.Management.Automation;
using System.Runtime.InteropServices;

using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Native;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.Operations.Configuration;

using Microsoft.Web.Administration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Operations
{
    // NetJoinStatus is 010's native constant; without this alias the enclosing namespace's Constants is found first.
    using Constants = NortaVio.DSS.Common.Utils.Native.Constants;

    /// <summary>Команда PowerShell, определяющая общие операции управления данными asui-сервиса</summary>
    public abstract class DssOperationStoreBaseCmd : PSCmdletBase
    {
        /// <summary>Информация о компоненте хранилища операций asui-сервиса</summary>
        internal SQLConnectionInfo sqlConnectionInfo;

        /// <summary>Менеджер конфигурации asui-сервиса</summary>
        protected IInstanceConfigurationManager ConfigurationManager { get; private set; }

        /// <summary>Менеджер реестра asui-сервиса</summary>
        protected DatabaseRegistryManager RegistryManager { get; private set; }

        /// <summary>Менеджер сайта</summary>
        protected IISManagerBase IisManager { get; private set; }

        /// <summary>Тип сервиса</summary>
        protected abstract string ServiceType { get; }

        /// <summary>Тип конфигурации</summary>
        protected override PsConfigurationType ConfigurationType { get { return PsConfigurationType.OperationStore; } }

        /// <summary>Получение информации о компоненте хранилища операций asui-сервиса</summary>
        protected abstract SQLConnectionInfo GetDbConnection();

        /// <summary>Метод обработки вызова команды</summary>
        protected sealed override void BeginProcessingOverride()
        {
            ConfigurationManager = GetManager<IInstanceConfigurationManager>();

            if (ConfigurationManager == null)
            {
                throw new CustomFatalException("Сервис контейнер не содержит объект типа " + typeof(IInstanceConfigurationManager).Name + ".");
            }

            RegistryManager = GetManager<DssRegistryManager>() as DatabaseRegistryManager;

            if (RegistryManager == null)
            {
                throw new CustomFatalException("Сервис контейнер не содержит объект типа " + typeof(DatabaseRegistryManager).Name + ".");
            }

            // IisManager must be set before SetAccountForConnection runs below, because that
            // method reads the application pool identity from it.
            IisManager = GetManager<IISManagerBase>();

            if (IisManager == null)
            {
                throw new CustomFatalException("Сервис контейнер не содержит объект типа " + typeof(IISManagerBase).Name + ".");
            }

            // The connection is built by the subclass first and then adjusted. Passing the field
            // by ref makes SetAccountForConnection's changes reach the value that
            // ProcessRecordOverride later uses.
            sqlConnectionInfo = GetDbConnection();
            SetAccountForConnection(ref sqlConnectionInfo);
        }

        /// <summary>Настройка параметров подключения к SQL серверу</summary>
        /// <param name="sqlConn">Информация о компоненте хранилища операций asui-сервиса</param>
        protected virtual void SetAccountForConnection(ref SQLConnectionInfo sqlConn)
        {
            SqlConfigurationManager sqlCfgMgr = new SqlConfigurationManager(sqlConn);
            // A failed validation stops the command and uses the validator's IntegratedError text
            // as the message.
            if (!sqlCfgMgr.ValidateUserOnlyConfiguration())
            {
                throw new InvalidOperationException(sqlCfgMgr.IntegratedError);
            }

            // The account type is taken from the validated configuration, not from what the caller
            // passed in.
            sqlConn.AccountType = sqlCfgMgr.ConnectionInfo.AccountType;

            // Only for integrated security is the service account derived from the IIS pool
            // identity. With any identity type other than the three handled below,
            // ServiceAccountName stays as supplied.
            if (sqlConn.AccountType == SQLConnectionInfo.ServiceAccountType.IntegratedSecurity)
            {
                IISManagerBase iisMgr = IisManager as IISManagerBase;

                if (iisMgr.IdentityType.IdentityType == ProcessModelIdentityType.SpecificUser)
                {
                    sqlConn.ServiceAccountName = iisMgr.IdentityType.UserName;
                }

                if (iisMgr.IdentityType.IdentityType == ProcessModelIdentityType.ApplicationPoolIdentity)
                {
                    // For example, a pool named DssPool gives the virtual account IIS
                    // AppPool\DssPool.
                    string appPoolUser = @"IIS AppPool\" + iisMgr.ApplicationPoolName;
                    sqlConn.ServiceAccountName = appPoolUser;
                }

                if (iisMgr.IdentityType.IdentityType == ProcessModelIdentityType.NetworkService)
                {
                    // учетка NETWORK SERVICE
                    if (sqlCfgMgr.IsRemoteSqlServer == true)
                    {
                        // Получаем имя компьютера и информацию об его присоединении к домену. 
                        string machineName = Environment.MachineName;
                        string fullDn;
                        if (!IsDomainJoined(machineName, out fullDn))
                        {
                            throw new InvalidOperationException("Для подключения к удалённому SQL-серверу сиспользованием учётной записи NETWORK_SERVICE необходимо, чтобыданный сервер был включён в тот же домен.");
                        }

                        // The text before the first dot is used as the domain name. For example, a
                        // domain dom.lan and machine HOST1 give the machine account dom\HOST1$,
                        // the account a remote SQL Server sees for NETWORK SERVICE.
                        string shortDn = fullDn.Split('.')[0];

                        string userName = shortDn + @"\" + machineName + "$";
                        sqlConn.ServiceAccountName = userName;
                    }
                    else
                    {
                        // В терминах IIS Manager Help PT NETWORK SERVICE становится built-in account
                        sqlConn.ServiceAccountName = @"NT AUTHORITY\NETWORK SERVICE";
                    }
                }
            }

            // Whenever an administrator name is set, it replaces the connect-as credentials,
            // whatever the account type.
            if (!String.IsNullOrEmpty(dssAdminName))
            {
                sqlConn.AsUser = dssAdminName;
                sqlConn.AsUserPassword = dssAdminPwd;
            }
        }

        /// <summary>Метод обработки вызова команды</summary>
        protected sealed override void ProcessRecordOverride()
        {
            base.ProcessRecordOverride();

            // RegistryManager is cast back to DssRegistryManager to read InstanceUniqueId;
            // sqlConnectionInfo here already carries the account settings made during begin
            // processing.
            EfOperationsInstanceManager operationsInstanceManager = new EfOperationsInstanceManager(((DssRegistryManager)RegistryManager).InstanceUniqueId, ServiceType, sqlConnectionInfo);

            ProcessRecordCore(operationsInstanceManager);
        }

        /// <summary>Метод обработки вызова команды</summary>
        /// <param name="operationsInstanceManager">Менеджер хранилища операций asui-сервиса</param>
        protected abstract void ProcessRecordCore(EfOperationsInstanceManager operationsInstanceManager);

        #region private methods

        /// <summary>
        /// Returns true only when the native call succeeds and reports a domain join. domain can
        /// still be filled when the result is false, because the buffer is read whenever a pointer
        /// comes back.
        /// </summary>
        private bool IsDomainJoined(string hostName, out string domain)
        {
            domain = String.Empty;
            int iRes;
            IntPtr pDomain = IntPtr.Zero;
            Constants.NetJoinStatus nProblem = Constants.NetJoinStatus.NetSetupUnknownStatus;
            iRes = Methods.NetGetJoinInformation(hostName, out pDomain, out nProblem);
            // The returned buffer is freed right after it is copied into a managed string, so it
            // is released even when the call reports an error.
            if (pDomain != IntPtr.Zero)
            {
                domain = Marshal.PtrToStringUni(pDomain);
                Methods.NetApiBufferFree(pDomain);
            }
            if (iRes != 0)
            {
                return false;
            }
            if (Constants.NetJoinStatus.NetSetupDomainName == nProblem)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
