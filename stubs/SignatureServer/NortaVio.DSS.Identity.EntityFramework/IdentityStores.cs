// Stand-in for the identity service's EF6 identity database and its identity-provider and relying-party stores
// (NortaVio.DSS.Identity.EntityFramework): read-only over the stand-in database of the connection string.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NortaVio.DSS.Identity.EntityFramework.Entities;
using NortaVio.DSS.Identity.IdentityPolicies;
using NortaVio.DSS.Stubs.SignatureServer;

namespace NortaVio.DSS.Identity.EntityFramework.Entities
{
    /// <summary>Доверенный поставщик удостоверений (Identity Provider).</summary>
    public class IdentityProvider : IIdentityProvider
    {
        public int Id { get; set; }
        public string IssuerName { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public AuthEndpointType? AuthEndpointType { get; set; }
        public string AuthEndpointSettings { get; set; }
        public string Icon { get; set; }
        public bool ShowInUi { get; set; }
        public bool Enabled { get; set; }
        public string ClaimsTransformRules { get; set; }

        /// <summary>Идентификаторы доверия: отпечаток (IdentityKey) или сертификат в Base64 (IdentityData).</summary>
        public List<IdentityProviderIdentity> Identities { get; set; } = new List<IdentityProviderIdentity>();

        public bool HasIdentityPolicy<TIdentityPolicy>() where TIdentityPolicy : IdentityPolicyBase, new() => false;
        public TIdentityPolicy GetIdentityPolicy<TIdentityPolicy>() where TIdentityPolicy : IdentityPolicyBase, new() => new TIdentityPolicy();
        public void SetIdentityPolicy(IdentityPolicyBase policy) => throw new NotSupportedException();
    }

    public class IdentityProviderIdentity
    {
        public string IdentityKey { get; set; }
        public string IdentityData { get; set; }
    }

    /// <summary>Доверяющая сторона (Relying Party).</summary>
    public class RelyingParty : IRelyingParty
    {
        public int Id { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string EncryptionCertificate { get; set; }
        public bool DisableTokenEncryption { get; set; }
        public bool ForOperator { get; set; }
        public string AdministrativeUrl { get; set; }
        public bool Enabled { get; set; }
        public bool DisableActAs { get; set; }
        public bool SupportsBackChannel { get; set; }
        public string BackChannelUrl { get; set; }
    }
}

namespace NortaVio.DSS.Identity.EntityFramework.Store
{
    /// <summary>БД Центра Идентификации.</summary>
    public class DssIdentityDbContext : System.Data.Entity.DbContext
    {
        public DssIdentityDbContext(string connectionString) : base(connectionString)
        {
            var database = StandInDatabase.Open(connectionString);
            IdentityProviders = StandInDatabase.Table<IdentityProvider>(database, "IdentityProviders");
            RelyingParties = StandInDatabase.Table<RelyingParty>(database, "RelyingParties");
            Users = StandInDatabase.Table<NortaVio.DSS.Identity.Users.DssUser>(database, "Users");
            AuthnMethods = StandInDatabase.Table<AuthnMethod>(database, "AuthnMethods");
            AuthnMethodSubscriptions = StandInDatabase.Table<AuthnMethodSubscription>(database, "AuthnMethodSubscriptions");
            Licenses = StandInDatabase.Table<License>(database, "Licenses");
            AuthnTokens = StandInDatabase.Table<AuthnToken>(database, "AuthnTokens");
            IdentityPolicies = StandInDatabase.Table<IdentityPolicyEntity>(database, "IdentityPolicies");
        }

        public List<IdentityProvider> IdentityProviders { get; }

        public List<RelyingParty> RelyingParties { get; }

        public List<NortaVio.DSS.Identity.Users.DssUser> Users { get; }

        public List<AuthnMethod> AuthnMethods { get; }

        public List<AuthnMethodSubscription> AuthnMethodSubscriptions { get; }

        public List<License> Licenses { get; }

        public List<AuthnToken> AuthnTokens { get; }

        public List<IdentityPolicyEntity> IdentityPolicies { get; }
    }

    public class IdentityProviderStore : IIdentityProviderStore<IdentityProvider>
    {
        private readonly DssIdentityDbContext context;

        public IdentityProviderStore(DssIdentityDbContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// These queries run as LINQ to Objects over the lists, so string matches such as the
        /// issuer name or trust identifier are ordinal and case-sensitive. An EF6 query translated
        /// to SQL would compare by the database's collation instead.
        /// </summary>
        public IQueryable<IdentityProvider> IdentityProviders => context.IdentityProviders.AsQueryable();
        public IdentityProvider FindById(int id) => context.IdentityProviders.FirstOrDefault(p => p.Id == id);
        public Task<IdentityProvider> FindByIdAsync(int id) => Task.FromResult(FindById(id));
        public IdentityProvider FindByIssuerName(string issuerName) => context.IdentityProviders.FirstOrDefault(p => p.IssuerName == issuerName);
        public Task<IdentityProvider> FindByIssuerNameAsync(string issuerName) => Task.FromResult(FindByIssuerName(issuerName));
        public Task<IdentityProvider> FindByTrustIdentifierAsync(string key) => Task.FromResult(context.IdentityProviders.FirstOrDefault(p => p.Identities.Any(i => i.IdentityKey == key)));
        public Task CreateAsync(IdentityProvider identityProvider) => throw new NotSupportedException();
        public Task RemoveAsync(IdentityProvider identityProvider) => throw new NotSupportedException();
        public Task UpdateAsync(IdentityProvider identityProvider) => throw new NotSupportedException();
        public Task AddTrustIdentifierAsync(IdentityProvider identityProvider, string trustIdentifier) => throw new NotSupportedException();
        public Task SetTrustIdentifierAsync(IdentityProvider identityProvider, string[] trustIdentifiers) => throw new NotSupportedException();
        public Task RemoveTrustIdentifierAsync(IdentityProvider identityProvider, string trustIdentifier) => throw new NotSupportedException();
        public void Dispose()
        {
        }
    }

    public class RelyingPartyStore : IRelyingPartyStore<RelyingParty>
    {
        private readonly DssIdentityDbContext context;

        public RelyingPartyStore(DssIdentityDbContext context)
        {
            this.context = context;
        }

        public IQueryable<RelyingParty> RelyingParties => context.RelyingParties.AsQueryable();
        public RelyingParty FindById(int id) => context.RelyingParties.FirstOrDefault(p => p.Id == id);
        public Task<RelyingParty> FindByIdAsync(int id) => Task.FromResult(FindById(id));
        public RelyingParty FindByTrustIdentifier(string key) => throw new NotSupportedException();
        public Task<RelyingParty> FindByTrustIdentifierAsync(string key) => throw new NotSupportedException();
        public Task CreateAsync(RelyingParty relyingParty) => throw new NotSupportedException();
        public Task RemoveAsync(RelyingParty relyingParty) => throw new NotSupportedException();
        public Task UpdateAsync(RelyingParty relyingParty) => throw new NotSupportedException();
        public Task AddTrustIdentifierAsync(RelyingParty relyingParty, string trustIdentifier) => throw new NotSupportedException();
        public Task<IList<string>> GetTrustIdentifiersAsync(RelyingParty relyingParty) => throw new NotSupportedException();
        public Task RemoveTrustIdentifierAsync(RelyingParty relyingParty, string trustIdentifier) => throw new NotSupportedException();
        public void Dispose()
        {
        }
    }

    /// <summary>Хранилище криптопровайдеров Центра Идентификации.</summary>
    public class StsNortaVioviderStore : NortaVioviderTablesStore
    {
        public StsNortaVioviderStore(DssIdentityDbContext context) : base(context)
        {
        }
    }
}
