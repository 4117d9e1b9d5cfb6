/*
 * Persistence contract for relying parties. It offers a queryable set, lookups by id or by trust
 * identifier in synchronous and asynchronous forms, and create, remove and update. It also lets
 * each party's trust identifiers be added, listed or removed one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Store methods for manupulating RelyingParty object.
    /// </summary>
    public interface IRelyingPartyStore<TRelyingParty> : IDisposable where TRelyingParty : class, IRelyingParty
    {

        IQueryable<TRelyingParty> RelyingParties { get; }

        TRelyingParty FindById(int id);
        TRelyingParty FindByTrustIdentifier(string key);

        Task<TRelyingParty> FindByIdAsync(int id);
        Task<TRelyingParty> FindByTrustIdentifierAsync(string key);

        Task CreateAsync(TRelyingParty relyingParty);
        Task RemoveAsync(TRelyingParty relyingParty);
        Task UpdateAsync(TRelyingParty relyingParty);
        Task AddTrustIdentifierAsync(TRelyingParty relyingParty, string trustIdentifier);
        Task<IList<string>> GetTrustIdentifiersAsync(TRelyingParty relyingParty);
        Task RemoveTrustIdentifierAsync(TRelyingParty relyingParty, string trustIdentifier);
    }
}
