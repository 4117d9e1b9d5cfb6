/*
 * Wraps an identity provider store with null checks, validation and disposal, and reports outcomes
 * as IdentityResult. Create and update run the validator first and reach the store only when it
 * succeeds; delete skips validation. The trust identifier methods take a numeric provider id, load
 * the provider from the store, and return a failed result when none is found. Each async method
 * first checks the disposed flag, and disposing the manager also disposes the store passed to the
 * constructor.
 */
namespace NortaVio.DSS.Identity.Managers
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNet.Identity;
    using NortaVio.DSS.Identity.Properties;
    using NortaVio.DSS.Identity.Validators;

    /// <summary>
    /// Предоставляет API для работы с поставщиками удостоверений (IDP) и их идентификаторами доверия.
    /// </summary>
    /// <typeparam name="TIdentityProvider">Тип поставщика удостоверений.</typeparam>
    public class IdentityProviderManager<TIdentityProvider> : IDisposable where TIdentityProvider : class, IIdentityProvider
    {
        private bool disposed;
        /// <summary>
        /// Defaults to the built-in provider validator, so a manager built from only a store still
        /// validates. The setter refuses null, so create and update can call the validator without
        /// checking it.
        /// </summary>
        private IIdentityValidator<TIdentityProvider> identityProviderValidator = new IdentityProviderValidator<TIdentityProvider>();

        public IdentityProviderManager(IIdentityProviderStore<TIdentityProvider> store)
        {
            Store = store ?? throw new ArgumentNullException(nameof(store));
        }

        /// <summary>
        /// Возвращает коллекцию поставщиков удостоверений.
        /// </summary>
        public virtual IQueryable<TIdentityProvider> IdentityProviders => Store.IdentityProviders;

        public IIdentityValidator<TIdentityProvider> IdentityProviderValidator
        {
            get { return identityProviderValidator; }
            set { identityProviderValidator = value ?? throw new ArgumentNullException("value"); }
        }

        protected IIdentityProviderStore<TIdentityProvider> Store { get; private set; }

        public virtual async Task<IdentityResult> CreateAsync(TIdentityProvider provider)
        {
            ThrowIfDisposed();
            if (provider == null)
            {
                throw new ArgumentNullException(nameof(provider));
            }

            // A failed validation is returned as it is, with its errors, and the store is not
            // called.
            IdentityResult result = await IdentityProviderValidator.ValidateAsync(provider);
            if (!result.Succeeded)
            {
                return result;
            }

            await Store.CreateAsync(provider);
            return IdentityResult.Success;
        }

        public virtual async Task<IdentityResult> UpdateAsync(TIdentityProvider provider)
        {
            ThrowIfDisposed();
            if (provider == null)
            {
                throw new ArgumentNullException(nameof(provider));
            }

            IdentityResult result = await IdentityProviderValidator.ValidateAsync(provider);
            if (!result.Succeeded)
            {
                return result;
            }

            await Store.UpdateAsync(provider);
            return IdentityResult.Success;
        }

        public virtual async Task<IdentityResult> DeleteAsync(TIdentityProvider provider)
        {
            ThrowIfDisposed();
            if (provider == null)
            {
                throw new ArgumentNullException(nameof(provider));
            }

            await Store.RemoveAsync(provider);
            return IdentityResult.Success;
        }

        /// <summary>
        /// A missing provider produces a failed result, not an exception. For id 5 the message is
        /// Resources.IdpIdNotFound formatted with 5 in the current culture. The trust identifier
        /// itself is passed to the store without any check.
        /// </summary>
        public virtual async Task<IdentityResult> AddTrustIdentifierAsync(int providerId, string trustIdentifier)
        {
            ThrowIfDisposed();
            TIdentityProvider provider = await Store.FindByIdAsync(providerId);
            if (provider == null)
            {
                return IdentityResult.Failed(string.Format(CultureInfo.CurrentCulture, Resources.IdpIdNotFound, providerId));
            }

            await Store.AddTrustIdentifierAsync(provider, trustIdentifier);
            return IdentityResult.Success;
        }

        /// <summary>
        /// The whole array is handed to the store in one call; this method neither merges nor
        /// removes duplicates.
        /// </summary>
        public virtual async Task<IdentityResult> SetTrustIdentifierAsync(int providerId, string[] trustIdentifiers)
        {
            ThrowIfDisposed();
            TIdentityProvider provider = await Store.FindByIdAsync(providerId);
            if (provider == null)
            {
                return IdentityResult.Failed(string.Format(CultureInfo.CurrentCulture, Resources.IdpIdNotFound, providerId));
            }

            await Store.SetTrustIdentifierAsync(provider, trustIdentifiers);
            return IdentityResult.Success;
        }

        public virtual async Task<IdentityResult> RemoveTrustIdentifierAsync(int providerId, string trustIdentifier)
        {
            ThrowIfDisposed();
            TIdentityProvider provider = await Store.FindByIdAsync(providerId);
            if (provider == null)
            {
                return IdentityResult.Failed(string.Format(CultureInfo.CurrentCulture, Resources.IdpIdNotFound, providerId));
            }

            await Store.RemoveTrustIdentifierAsync(provider, trustIdentifier);
            return IdentityResult.Success;
        }

        /// <summary>
        /// The store's task is returned directly, so whatever the store gives for an unknown
        /// identifier, including null, reaches the caller unchanged.
        /// </summary>
        public virtual Task<TIdentityProvider> FindByTrustIdentifierAsync(string trustIdentifier)
        {
            ThrowIfDisposed();
            return Store.FindByTrustIdentifierAsync(trustIdentifier);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set even when disposing is false, so any later call fails in
        /// ThrowIfDisposed. A second Dispose does not dispose the store again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                Store.Dispose();
            }

            disposed = true;
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
