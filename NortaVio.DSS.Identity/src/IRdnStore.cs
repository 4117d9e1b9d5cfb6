/*
 * Persistence contract for relative distinguished name attributes, with lookups by integer id,
 * OID, claim type and string identifier. Every lookup except the one by id comes in both
 * synchronous and asynchronous forms.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    public interface IRdnStore<TRdn> : IDisposable where TRdn : class, IRelativeDistinguishedName
    {
        IQueryable<TRdn> Rdns { get; }

        Task CreateAsync(TRdn rdn);
        Task UpdateAsync(TRdn rdn);
        Task DeleteAsync(TRdn rdn);

        Task<TRdn> FindByIdAsync(int id);

        Task<TRdn> FindByOidAsync(string oid);
        TRdn FindByOid(string oid);
        Task<TRdn> FindByClaimTypeAsync(string claimType);
        TRdn FindByClaimType(string claimType);
        Task<TRdn> FindByNameAsync(string stringIdentifier);
        TRdn FindByName(string stringIdentifier);
    }
}
