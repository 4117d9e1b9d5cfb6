// Stand-in for the signing service's EF6 database and its authority (enroll) store (NortaVio.DSS.SignatureServer.Data).
using System;
using System.Collections.Generic;
using NortaVio.DSS.Common.Enrollment;
using NortaVio.DSS.SignatureServer.Data.Entities;
using NortaVio.DSS.Stubs.SignatureServer;

namespace NortaVio.DSS.SignatureServer.Data.Entities
{
    /// <summary>БД Сервиса Подписи.</summary>
    public class SignatureServerDB : System.Data.Entity.DbContext
    {
        public SignatureServerDB(string connectionString) : base(connectionString)
        {
            Enrolls = StandInDatabase.Table<EnrollDescription>(StandInDatabase.Open(connectionString), "Enrolls");
        }

        public List<EnrollDescription> Enrolls { get; }
    }
}

namespace NortaVio.DSS.SignatureServer.Data.Store
{
    /// <summary>Хранилище УЦ (enroll) Сервиса Подписи.</summary>
    public class DssAuthorityStore : IEnrollStore, IDisposable
    {
        private readonly SignatureServerDB database;

        public DssAuthorityStore(SignatureServerDB database)
        {
            this.database = database;
        }

        public IEnumerable<EnrollDescription> GetEnrollDescriptions() => database.Enrolls;

        public void Dispose() => database.Dispose();
    }

    /// <summary>Хранилище криптопровайдеров Сервиса Подписи.</summary>
    public class DssNortaVioviderStore : NortaVioviderTablesStore
    {
        public DssNortaVioviderStore(System.Data.Entity.DbContext context) : base(context)
        {
        }
    }
}
