/*
 * Contract for saving, loading, listing per user and removing persisted grants, plus bulk removal
 * of expired grants.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    public interface IPersistedGrantStore
    {
        Task<string> SaveAsync(PersistedGrant grant);

        Task<PersistedGrant> LoadAsync(string id);

        Task<IEnumerable<PersistedGrant>> GetAllUserGrantsAsync(string userId);

        Task RemoveAsync(string id);

        Task<IEnumerable<PersistedGrant>> RemoveExpiredAsync();
    }
}
