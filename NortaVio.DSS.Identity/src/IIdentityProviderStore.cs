/*
 * Persistence contract for trusted identity providers: a queryable set, lookups by id, issuer name
 * or trust identifier, create, remove and update, and upkeep of each provider's trust identifiers.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Idp store methods for getting and manupulating Idp entities
    /// </summary>
    public interface IIdentityProviderStore<TIdentityProvider> : IDisposable where TIdentityProvider : class, IIdentityProvider
    {
        IQueryable<TIdentityProvider> IdentityProviders { get; }
        Task<TIdentityProvider> FindByIdAsync(int id);
        TIdentityProvider FindById(int id);
        Task<TIdentityProvider> FindByIssuerNameAsync(string issuerName);
        TIdentityProvider FindByIssuerName(string issuerName);
        /// <summary>
        /// Finds the provider that has the given trust identifier string.
        /// </summary>
        Task<TIdentityProvider> FindByTrustIdentifierAsync(string key);
        Task CreateAsync(TIdentityProvider identityProvider);
        Task RemoveAsync(TIdentityProvider identityProvider);
        Task UpdateAsync(TIdentityProvider identityProvider);

        Task AddTrustIdentifierAsync(TIdentityProvider identityProvider, string trustIdentifier);
        /// <summary>
        /// Takes the whole array of trust identifiers in one call, unlike the single add and remove
        /// calls beside it.
        /// </summary>
        Task SetTrustIdentifierAsync(TIdentityProvider identityProvider, string[] trustIdentifiers);
        Task RemoveTrustIdentifierAsync(TIdentityProvider identityProvider, string trustIdentifier);
    }
}
