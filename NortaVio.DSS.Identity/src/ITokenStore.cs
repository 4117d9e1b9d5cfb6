/*
 * Generic store for tokens of any reference type, keyed by string id, with a per-user listing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    public interface ITokenStore<TToken> where TToken : class
    {
        Task SaveAsync(string id, TToken value);

        Task<TToken> LoadAsync(string id);

        Task RemoveAsync(string id);
        
        Task<IEnumerable<TToken>> GetAllAsync(string userId);
    }
}
