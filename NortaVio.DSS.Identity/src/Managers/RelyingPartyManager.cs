/*
 * Wraps a relying party store with null checks, validation, disposal and lookups by numeric id for
 * trust identifier operations. Create and update pass the party through the validator and reach
 * the store only when it succeeds; delete goes straight to the store. Adding or removing a trust
 * identifier reports a missing party as a failed IdentityResult. Reading the identifiers throws
 * instead, because that method returns a list and has no place for a failed result. Each async
 * method checks the disposed flag first, and disposing the manager disposes the store.
 */
namespace NortaVio.DSS.Identity.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNet.Identity;
    using NortaVio.DSS.Identity.Properties;
    using NortaVio.DSS.Identity.Validators;

    /// <summary>
    /// Предоставляет API для работы с доверяющими сторонами (relying party) и их идентификаторами доверия.
    /// </summary>
    /// <typeparam name="TRelyingParty">Тип доверяющей стороны.</typeparam>
    public class RelyingPartyManager<TRelyingParty> : IDisposable where TRelyingParty : class, IRelyingParty
    {
        private bool disposed;
        /// <summary>
        /// Starts as the default relying party validator. The setter rejects null, so create and
        /// update always have a validator to call.
        /// </summary>
        private IIdentityValidator<TRelyingParty> relyingPartyValidator = new RelyingPartyValidator<TRelyingParty>();

        public RelyingPartyManager(IRelyingPartyStore<TRelyingParty> store)
        {
            Store = store ?? throw new ArgumentNullException(nameof(store));
        }

        /// <summary>
        /// Возвращает коллекцию доверяющих сторон.
        /// </summary>
        public virtual IQueryable<TRelyingParty> RelyingParties => Store.RelyingParties;

        public IIdentityValidator<TRelyingParty> RelyingPartyValidator
        {
            get { return relyingPartyValidator; }
            set { relyingPartyValidator = value ?? throw new ArgumentNullException("value"); }
        }

        protected IRelyingPartyStore<TRelyingParty> Store { get; private set; }

        public virtual async Task<IdentityResult> CreateAsync(TRelyingParty relyingParty)
        {
            ThrowIfDisposed();
            if (relyingParty == null)
            {
                throw new ArgumentNullException(nameof(relyingParty));
            }

            IdentityResult result = await RelyingPartyValidator.ValidateAsync(relyingParty);
            if (!result.Succeeded)
            {
                return result;
            }

            await Store.CreateAsync(relyingParty);
            return IdentityResult.Success;
        }

        public virtual async Task<IdentityResult> UpdateAsync(TRelyingParty relyingParty)
        {
            ThrowIfDisposed();
            if (relyingParty == null)
            {
                throw new ArgumentNullException(nameof(relyingParty));
            }

            // Update is validated just like create. A change that fails validation returns its
            // errors, and the store is not called.
            IdentityResult result = await RelyingPartyValidator.ValidateAsync(relyingParty);
            if (!result.Succeeded)
            {
                return result;
            }

            await Store.UpdateAsync(relyingParty);
            return IdentityResult.Success;
        }

        public virtual async Task<IdentityResult> DeleteAsync(TRelyingParty relyingParty)
        {
            ThrowIfDisposed();
            if (relyingParty == null)
            {
                throw new ArgumentNullException(nameof(relyingParty));
            }

            await Store.RemoveAsync(relyingParty);
            return IdentityResult.Success;
        }

        /// <summary>
        /// The party must exist, but this method passes the identifier string to the store as
        /// given. Checks for null, empty or duplicate values, if any, happen in the store.
        /// </summary>
        public virtual async Task<IdentityResult> AddTrustIdentifierAsync(int relyingPartyId, string trustIdentifier)
        {
            ThrowIfDisposed();
            TRelyingParty relyingParty = await Store.FindByIdAsync(relyingPartyId);
            if (relyingParty == null)
            {
                return IdentityResult.Failed(string.Format(CultureInfo.CurrentCulture, Resources.RelyingPartyIdNotFound, relyingPartyId));
            }

            await Store.AddTrustIdentifierAsync(relyingParty, trustIdentifier);
            return IdentityResult.Success;
        }

        /// <summary>
        /// For a missing id this throws InvalidOperationException with RelyingPartyIdNotFound
        /// formatted with the id, for example 7. Callers must catch the exception rather than
        /// inspect a result.
        /// </summary>
        public virtual async Task<IList<string>> GetTrustIdentifiersAsync(int relyingPartyId)
        {
            ThrowIfDisposed();
            TRelyingParty relyingParty = await Store.FindByIdAsync(relyingPartyId);
            if (relyingParty == null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.RelyingPartyIdNotFound, relyingPartyId));
            }

            // The list is returned exactly as the store produced it.
            return await Store.GetTrustIdentifiersAsync(relyingParty);
        }

        public virtual async Task<IdentityResult> RemoveTrustIdentifierAsync(int relyingPartyId, string trustIdentifier)
        {
            ThrowIfDisposed();
            TRelyingParty relyingParty = await Store.FindByIdAsync(relyingPartyId);
            if (relyingParty == null)
            {
                return IdentityResult.Failed(string.Format(CultureInfo.CurrentCulture, Resources.RelyingPartyIdNotFound, relyingPartyId));
            }

            await Store.RemoveTrustIdentifierAsync(relyingParty, trustIdentifier);
            return IdentityResult.Success;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set even when disposing is false, so later calls fail in ThrowIfDisposed. A
        /// repeated Dispose does not dispose the store a second time.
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
