// Stand-in for the signature server's operations store manager (NortaVio.DSS.Operations.Configuration), a plain one:
// the store's database and schema are the server's and need SQL Server, which is not here. Each operation first
// checks the SQL Server configuration through 010's SqlConfigurationManager, which connects to the server, and stops there.
using System;
using System.Collections.Generic;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.Operations.Configuration
{
    /// <summary>Менеджер хранилища операций экземпляра сервиса (база данных на SQL сервере).</summary>
    public class EfOperationsInstanceManager : InstanceManagerWithDatabase
    {
        private readonly string serviceType;

        /// <param name="instanceUniqueId">Идентификатор экземпляра в реестре: "&lt;сайт&gt;/&lt;приложение&gt;".</param>
        public EfOperationsInstanceManager(string instanceUniqueId, string serviceType, SQLConnectionInfo sqlConnInfo)
            : base(int.Parse(instanceUniqueId.Split('/')[0]), instanceUniqueId.Split('/')[1], sqlConnInfo)
        {
            this.serviceType = serviceType;
        }

        /// <summary>Использовать In-Memory Optimized Tables для хранения сведений об операции.</summary>
        public bool UseMemoryOptimizedData { get; set; }

        /// <summary>Удалять базу данных принудительно (закрывая подключения к ней).</summary>
        public bool ForceDeleteDatabase { get; set; }

        /// <summary>Предупреждения последней операции.</summary>
        public List<string> Warnings { get; } = new List<string>();

        public override void AddInstance() => throw SqlServerRequired();

        public override void UpdateInstance() => throw SqlServerRequired();

        public override void RemoveInstance() => throw SqlServerRequired();

        public void CreateAndSwitchToDb() => throw SqlServerRequired();

        /// <summary>Строка подключения к базе данных хранилища: учётной записью службы или администратора.</summary>
        public string GetDbConnection(bool serviceAccount) => serviceAccount
            ? SqlCfgManager.GetServiceConnectionStringForDatabase()
            : SqlCfgManager.GetUserConnectionStringForDatabase();

        private Exception SqlServerRequired()
        {
            if (!SqlCfgManager.ValidateUserOnlyConfiguration())
            {
                return new InvalidOperationException(SqlCfgManager.IntegratedError);
            }

            return new NotSupportedException("The operations store of " + serviceType + " " + InstanceUniqueId + " is the signature server's database, which the stand-in does not create.");
        }
    }
}
