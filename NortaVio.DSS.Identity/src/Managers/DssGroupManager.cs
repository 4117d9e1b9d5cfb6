using System;
using System.Linq;
using System.Threading.Tasks;
using NortaVio.DSS.Identity.Validators;
using Microsoft.AspNet.Identity;

namespace NortaVio.DSS.Identity.Managers
{
    /// <summary>
    /// Exposes the group related APIs that will automatically save changes
    /// </summary>
    public class DssGroupManager<TIdentityGroup>: IDisposable
        where TIdentityGroup : class, IIdentityGroup
    {
        /// <summary>
        /// Checked by every member except GroupValidator.
        /// </summary>
        private bool disposed;
        private IIdentityValidator<TIdentityGroup> groupValidator;

        /// <summary>
        /// Constructor which takes the group store.
        /// </summary>
        /// <param name="groupStore"></param>
        public DssGroupManager(IIdentityGroupStore<TIdentityGroup> groupStore)
        {
            if (groupStore == null) {
                throw new ArgumentNullException("groupStore");
            }
            Store = groupStore;
            // The default validator gets this manager, so validation can query Groups through the
            // same store.
            groupValidator = new IdentityGroupValidator<TIdentityGroup>(this);
        }

        /// <summary>
        /// Returns an IQueryable of groups
        /// </summary>
        public virtual IQueryable<TIdentityGroup> Groups 
        {
            get {
                // Unlike the token managers, Groups refuses access after disposal.
                ThrowIfDisposed();
                return Store.IdentityGroups;
            }
        }

        /// <summary>
        /// Used to validate groups before persisting changes
        /// </summary>
        /// <remarks>
        /// Not ThrowIfDisposed()
        /// </remarks>
        public IIdentityValidator<TIdentityGroup> GroupValidator
        {
            get { return groupValidator; }
            set {
                // Null is rejected so CreateAsync can call the validator without a check.
                groupValidator = value ?? throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// Stores a IdentityGroup
        /// </summary>
        protected IIdentityGroupStore<TIdentityGroup> Store { get; }


        /// <summary>
        /// Create a new group.
        /// </summary>
        /// <param name="group"></param>
        public virtual async Task<IdentityResult> CreateAsync(TIdentityGroup group) {
            ThrowIfDisposed();
            if (group == null) {
                throw new ArgumentNullException("group");
            }
            // Validation failures come back as a failed result and nothing is stored.
            IdentityResult result = await GroupValidator.ValidateAsync(group);
            if (!result.Succeeded) {
                return result;
            }
            await Store.CreateAsync(group);
            return IdentityResult.Success;
        }

        /// <summary>
        /// Update a group.
        /// </summary>
        /// <param name="group"></param>
        public virtual async Task<IdentityResult> UpdateAsync(TIdentityGroup group)
        {
            ThrowIfDisposed();
            if (group == null) {
                throw new ArgumentNullException("group");
            }
            // Update skips GroupValidator, so a group can reach the store in a state that
            // CreateAsync would reject.
            await Store.UpdateAsync(group);
            return IdentityResult.Success;
        }

        /// <summary>
        /// Delete a group.
        /// </summary>
        /// <param name="group"></param>
        public virtual async Task<IdentityResult> RemoveAsync(TIdentityGroup group)
        {
            ThrowIfDisposed();
            if (group == null) {
                throw new ArgumentNullException("group");
            }

            // Always reports Success once the store call returns.
            await Store.RemoveAsync(group);
            return IdentityResult.Success;
        }

        /// <summary>
        /// Find an group by id
        /// </summary>
        /// <param name="id"></param>
        public virtual TIdentityGroup FindById(int id)
        {
            ThrowIfDisposed();
            return Store.FindById(id);
        }

        /// <summary>
        /// Find an group by id
        /// </summary>
        /// <param name="id"></param>
        public virtual async Task<TIdentityGroup> FindByIdAsync(int id)
        {
            ThrowIfDisposed();
            return await Store.FindByIdAsync(id);
        }

        /// <summary>
        /// Find an group by name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="idpId"></param>
        public virtual TIdentityGroup FindByName(string name, int idpId)
        {
            ThrowIfDisposed();
            // Only null is rejected; the name is looked up within the given idpId.
            if (name == null) {
                throw new ArgumentNullException("name");
            }
            return Store.FindByName(name, idpId);
        }

        /// <summary>
        /// Find an group by name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="idpId"></param>
        public virtual async Task<TIdentityGroup> FindByNameAsync(string name, int idpId)
        {
            ThrowIfDisposed();
            // Same null rule as FindByName.
            if (name == null) {
                throw new ArgumentNullException("name");
            }
            return await Store.FindByNameAsync(name, idpId);
        }


        /// <summary>
        /// Dispose this object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// When disposing, dispose the store
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The store is disposed only once, on the explicit Dispose path; later calls only keep
            // the flag set.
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
