using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;

namespace NortaVio.DSS.Identity.Managers
{
    ///<summary>
    /// Exposes the CRUD operations for the AuthnTokens
    ///</summary>
    public class AuthTokenManager<TAuthnToken> : IDisposable
        where TAuthnToken : class, IAuthnToken
    {
        /// <summary>
        /// Guards every operation except Tokens after Dispose.
        /// </summary>
        private bool disposed;

        ///<summary>
        /// Constructor which takes a IAuthTokenStore as a parameter
        ///</summary>
        public AuthTokenManager(IAuthTokenStore<TAuthnToken> store)
        {
            if (store == null)
            {
                throw new ArgumentNullException("store");
            }
            // The manager owns the store from here on and disposes it in Dispose(bool).
            Store = store;
        }

        /// <summary>
        /// No disposal check: after Dispose this hands out a query over a disposed store.
        /// </summary>
        public virtual IQueryable<TAuthnToken> Tokens { get { return Store.AuthnTokens; } }

        /// <summary>
        /// Stores the authn tokens
        /// </summary>
        protected IAuthTokenStore<TAuthnToken> Store { get; private set; }

        /// <summary>
        /// Dispose this object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Create a new authn token
        /// </summary>
        /// <param name="token"></param>
        public virtual async Task<IdentityResult> CreateAsync(TAuthnToken token)
        {
            ThrowIfDisposed();
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            // No validation here: whatever the store accepts is reported as Success, and store
            // failures surface as exceptions, not as a failed IdentityResult.
            await Store.CreateAsync(token);
            return IdentityResult.Success;
        }

        /// <summary>
        /// Create a new authn token for a user
        /// </summary>
        /// <param name="token"></param>
        /// <param name="userId"></param>
        public virtual async Task<IdentityResult> CreateForUserAsync(TAuthnToken token, string userId)
        {
            ThrowIfDisposed();
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            // userId is passed through unchecked; null or unknown ids are left to the store.
            await Store.CreateForUserAsync(token, userId);
            return IdentityResult.Success;
        }

        /// <summary>
        /// Update an authn token
        /// </summary>
        /// <param name="token"></param>
        public virtual async Task<IdentityResult> UpdateAsync(TAuthnToken token)
        {
            ThrowIfDisposed();
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            // Always reports Success once the store call returns.
            await Store.UpdateAsync(token);
            return IdentityResult.Success;
        }

        /// <summary>
        /// Delete an authn token
        /// </summary>
        /// <param name="token"></param>
        public virtual async Task<IdentityResult> DeleteAsync(TAuthnToken token)
        {
            ThrowIfDisposed();
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            // Always reports Success once the store call returns; a missing token is left to the
            // store.
            await Store.DeleteAsync(token);
            return IdentityResult.Success;
        }

        /// <summary>
        /// Find an authn token by Id
        /// </summary>
        /// <param name="id"></param>
        public virtual async Task<TAuthnToken> FindByIdAsync(long id)
        {
            ThrowIfDisposed();
            // Returns whatever the store yields for an unknown id, typically null.
            return await Store.FindByIdAsync(id);
        }

        /// <summary>
        /// Find an authn token by serial
        /// </summary>
        /// <param name="serial"></param>
        public virtual async Task<TAuthnToken> FindBySerialAsync(string serial)
        {
            ThrowIfDisposed();
            // Only null is rejected; an empty serial goes to the store.
            if (serial == null)
            {
                throw new ArgumentNullException("serial");
            }

            return await Store.FindBySerialAsync(serial);
        }


        /// <summary>
        /// Find an authn token by serial
        /// </summary>
        /// <param name="serial"></param>
        public virtual TAuthnToken FindBySerial(string serial)
        {
            ThrowIfDisposed();
            if (serial == null)
            {
                throw new ArgumentNullException("serial");
            }

            // Synchronous twin of FindBySerialAsync with the same null rule.
            return Store.FindBySerial(serial);
        }


        /// <summary>
        /// Find an authn token by userId and token types
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tokenTypes"></param>
        public virtual async Task<TAuthnToken> FindByUserIdAndTokenTypesAsync(string userId, params string[] tokenTypes)
        {
            ThrowIfDisposed();
            // Neither userId nor tokenTypes is checked; calling with no types passes an empty
            // array to the store.
            return await Store.FindByUserIdAndTokenTypesAsync(userId, tokenTypes);
        }

        /// <summary>
        /// Find an authn token by userId and token types
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tokenTypes"></param>
        public virtual TAuthnToken FindByUserIdAndTokenTypes(string userId, params string[] tokenTypes)
        {
            ThrowIfDisposed();
            // Synchronous twin of the async lookup; the same unchecked arguments apply.
            return Store.FindByUserIdAndTokenTypes(userId, tokenTypes);
        }

        /// <summary>
        /// When disposing, actually dispose the store
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                // Store is disposed once, only on the explicit Dispose path.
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
