/*
 * Wraps an assertion store in a disposable manager, and each operation except the Assertions query
 * checks the disposed flag before it hands off to the store. Create and delete reject null and
 * return IdentityResult.Success once the store call has finished. Lookup, listing and the expiry
 * purge pass the store's results through unchanged. Disposing the manager disposes the store, and
 * after that the guarded methods throw ObjectDisposedException.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNet.Identity;
using NortaVio.DSS.Common;

namespace NortaVio.DSS.Identity.Managers
{
    /// <summary>Контроллер управляющий журналом использованных подтверждений утверждений.</summary>
    /// <typeparam name="TAuthnAssertion">Тип сущности - подтверждения утверждения.</typeparam>
    public class AuthnAssertionManager<TAuthnAssertion> : IDisposable
        where TAuthnAssertion : class, IAuthnAssertion
    {
        /// <summary>
        /// Set by Dispose(bool) and read by ThrowIfDisposed; once it is true, later Dispose calls
        /// leave the store alone.
        /// </summary>
        bool disposed = false;

        public AuthnAssertionManager(IAuthnAssertionStore<TAuthnAssertion> store)
        {
            Store = store ?? throw new ArgumentNullException(nameof(store));
        }
        public virtual IQueryable<TAuthnAssertion> Assertions
        {
            get
            {
                return Store.Assertions;
            }
        }
        protected IAuthnAssertionStore<TAuthnAssertion> Store { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Store failures surface as exceptions rather than as a failed IdentityResult, so callers
        /// only ever see Success here.
        /// </summary>
        public virtual async Task<IdentityResult> CreateAsync(TAuthnAssertion assertion)
        {
            ThrowIfDisposed();
            if (assertion == null)
            {
                throw new ArgumentNullException(nameof(assertion));
            }
            await Store.CreateAsync(assertion);
            return IdentityResult.Success;
        }
        public virtual async Task<TAuthnAssertion> FindByIdAsync(string id)
        {
            ThrowIfDisposed();
            return await Store.FindByIdAsync(id);
        }
        public virtual async Task<IdentityResult> DeleteAsync(TAuthnAssertion assertion)
        {
            ThrowIfDisposed();
            if (assertion == null)
            {
                throw new ArgumentNullException(nameof(assertion));
            }
            await Store.DeleteAsync(assertion);
            return IdentityResult.Success;
        }
        /// <summary>
        /// Both limits go to the store unchanged, and the returned count is whatever the store
        /// reports.
        /// </summary>
        public virtual async Task<int> EraseExpiredEntitiesAsync(long expireTime, int batchSize)
        {
            ThrowIfDisposed();
            return await Store.EraseExpiredEntitiesAsync(expireTime, batchSize);
        }
        /// <summary>
        /// The flag is set even when disposing is false, so a later Dispose(true) skips disposing
        /// the store.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                Store.Dispose();
            }
            disposed = true;
        }
        void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
