/*
 * Persistence contract for authentication assertions, covering creation, lookup by id, deletion,
 * querying all entries and bulk erasure of expired ones.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    public interface IAuthnAssertionStore<TAuthnAssertion> : IDisposable
        where TAuthnAssertion : class, IAuthnAssertion
    {
        IQueryable<TAuthnAssertion> Assertions { get; }

        Task CreateAsync(TAuthnAssertion assertion);
        
        Task<TAuthnAssertion> FindByIdAsync(string id);

        Task DeleteAsync(TAuthnAssertion assertion);

        /// <summary>
        /// The cutoff is a long, the same type as IAuthnAssertion.ExpiresAt.
        /// </summary>
        Task<int> EraseExpiredEntitiesAsync(long expireTime, int batchSize);
    }
}
