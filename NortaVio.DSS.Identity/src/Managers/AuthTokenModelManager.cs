using System;
using System.Collections.Generic;
using System.Linq;
using NortaVio.DSS.Identity.Model;
using Microsoft.AspNet.Identity;

namespace NortaVio.DSS.Identity.Managers
{
    ///<summary>
    /// Exposes the model operations for the AuthnTokens
    ///</summary>
    public class AuthTokenModelManager<TAuthnToken> : IDisposable
        where TAuthnToken : class, IAuthnToken
    {
        /// <summary>
        /// Set by Dispose(bool) and checked by ThrowIfDisposed; not thread-safe, so disposing while
        /// another call runs is not guarded.
        /// </summary>
        private bool disposed;

        ///<summary>
        /// Constructor which takes a IAuthTokenStore as a parameter
        ///</summary>
        public AuthTokenModelManager(IAuthTokenStore<TAuthnToken> store)
        {
            // The store is required because every member forwards to it.
            if (store == null)
            {
                throw new ArgumentNullException("store");
            }

            Store = store;
        }

        /// <summary>
        /// Read-only view straight from the store; unlike the other members it does not check
        /// disposal.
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
            // No finalizer is declared here, so this only spares derived classes that add one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Delete a user's authnToken based on the profile Id
        /// </summary>
        /// <param name="profileId"></param>
        public virtual void DeleteByProfileId(int profileId)
        {
            ThrowIfDisposed();
            Store.DeleteByProfileId(profileId);
        }


        /// <summary>
        /// Find list of user's authnToken based on the profile Id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="assignedOnly">True - only assigned tokens</param>
        public virtual IList<AuthnToken> FindByProfileId(int id, bool assignedOnly = false)
        {
            ThrowIfDisposed();
            // ToList materializes the query now, so the result stays usable after the store is
            // disposed.
            return Store.FindByProfileId(id, assignedOnly).ToList();
        }


        /// <summary>
        /// When disposing, actually dispose the store
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The store is disposed at most once; a call with disposing false only marks this
            // manager disposed.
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
