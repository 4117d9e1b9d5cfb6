/*
 * Persistence contract for OAuth clients, with async and sync lookup by id, listing, create,
 * update and removal.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NortaVio.DSS.Identity.Web.Protocols.Oauth.Models;

namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Store
{
    public interface IClientStore
    {
        Task<Client> FindByIdAsync(string id);

        Client FindById(string id);

        Task<IEnumerable<Client>> GetAllClientsAsync();

        Task CreateAsync(Client client);

        Task UpdateAsync(Client client);

        Task RemoveAsync(Client client);

        /// <summary>
        /// Returns a Task despite lacking the Async suffix, so callers must await it.
        /// </summary>
        Task RemoveSecrets(Client client);
    }
}
