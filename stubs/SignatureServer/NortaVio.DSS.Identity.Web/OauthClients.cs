// Stand-in for the identity service's OAuth client store and manager (NortaVio.DSS.Identity.Web).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NortaVio.DSS.Identity.EntityFramework.Entities;
using NortaVio.DSS.Identity.EntityFramework.Store;
using NortaVio.DSS.Identity.Web.Protocols.Oauth.Store;

namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Store
{
    /// <summary>Хранилище OAuth-клиентов в БД.</summary>
    public class OauthClientStore : IDisposable
    {
        public OauthClientStore(OauthIdentityServiceDbContext context)
        {
            Context = context;
        }

        internal OauthIdentityServiceDbContext Context { get; }

        public void Dispose()
        {
        }
    }
}

namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Managers
{
    /// <summary>Менеджер OAuth-клиентов.</summary>
    public class OauthClientManager : IDisposable
    {
        private readonly OauthClientStore store;

        public OauthClientManager(OauthClientStore store)
        {
            this.store = store;
        }

        public Task<IEnumerable<OauthClient>> GetAllClientsAsync()
        {
            return Task.FromResult<IEnumerable<OauthClient>>(store.Context.Clients);
        }

        public void Dispose()
        {
        }
    }
}
