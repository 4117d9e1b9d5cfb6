// Stand-in for the identity service's EF6 databases (NortaVio.DSS.Identity.EntityFramework): the tables the
// checks read, loaded from the stand-in database of the connection string.
using System;
using System.Collections.Generic;
using NortaVio.DSS.Identity.EntityFramework.Entities;
using NortaVio.DSS.Stubs.SignatureServer;

namespace NortaVio.DSS.Identity.EntityFramework.Entities
{
    /// <summary>OAuth-клиент.</summary>
    public class OauthClient
    {
        public string ClientId { get; set; }

        public string ClientName { get; set; }

        public List<OauthClientSecret> ClientSecrets { get; set; } = new List<OauthClientSecret>();
    }

    /// <summary>Секрет OAuth-клиента; Expiration null - бессрочный.</summary>
    public class OauthClientSecret
    {
        public string Value { get; set; }

        public DateTimeOffset? Expiration { get; set; }
    }
}

namespace NortaVio.DSS.Identity.EntityFramework.Store
{
    /// <summary>БД OAuth Центра Идентификации.</summary>
    public class OauthIdentityServiceDbContext : System.Data.Entity.DbContext
    {
        public OauthIdentityServiceDbContext(string connectionString) : base(connectionString)
        {
            Clients = StandInDatabase.Table<OauthClient>(StandInDatabase.Open(connectionString), "Clients");
        }

        public List<OauthClient> Clients { get; }
    }
}
