// Stand-in for ASP.NET Identity 2 (Microsoft.AspNet.Identity.Core): user manager over a user store,
// with the validator and claims identity it builds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public class UserManager<TUser, TKey> : IDisposable where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
    {
        private bool disposed;

        public UserManager(IUserStore<TUser, TKey> store)
        {
            Store = store ?? throw new ArgumentNullException(nameof(store));
            UserValidator = new UserValidator<TUser, TKey>(this);
        }

        protected internal IUserStore<TUser, TKey> Store { get; set; }

        public IIdentityValidator<TUser> UserValidator { get; set; }

        public virtual IQueryable<TUser> Users
        {
            get
            {
                if (!(Store is IQueryableUserStore<TUser, TKey> store))
                    throw new NotSupportedException("Store does not implement IQueryableUserStore<TUser>.");
                return store.Users;
            }
        }

        public virtual async Task<IdentityResult> UpdateAsync(TUser user)
        {
            ThrowIfDisposed();
            if (user == null) throw new ArgumentNullException(nameof(user));
            IdentityResult result = await UserValidator.ValidateAsync(user);
            if (!result.Succeeded) return result;
            await Store.UpdateAsync(user);
            return IdentityResult.Success;
        }

        public virtual Task<TUser> FindByIdAsync(TKey userId)
        {
            ThrowIfDisposed();
            return Store.FindByIdAsync(userId);
        }

        public virtual Task<TUser> FindByNameAsync(string userName)
        {
            ThrowIfDisposed();
            return Store.FindByNameAsync(userName);
        }

        public virtual Task<TUser> FindByEmailAsync(string email)
        {
            // Throws even when the store is an IUserEmailStore; ASP.NET Identity then finds the
            // user by e-mail.
            throw new NotSupportedException("Store does not implement IUserEmailStore<TUser>.");
        }

        /// <summary>Name identifier, name, identity provider and role claims of the user.</summary>
        public virtual async Task<ClaimsIdentity> CreateIdentityAsync(TUser user, string authenticationType)
        {
            ThrowIfDisposed();
            if (user == null) throw new ArgumentNullException(nameof(user));
            var id = new ClaimsIdentity(authenticationType, ClaimTypes.Name, ClaimTypes.Role);
            id.AddClaim(new Claim(ClaimTypes.NameIdentifier, Convert.ToString(user.Id), ClaimValueTypes.String));
            id.AddClaim(new Claim(ClaimTypes.Name, user.UserName, ClaimValueTypes.String));
            id.AddClaim(new Claim("http://schemas.microsoft.com/accesscontrolservice/2010/07/claims/identityprovider", "ASP.NET Identity", ClaimValueTypes.String));
            // ASP.NET Identity also adds the security stamp and the user's stored claims where the
            // store supports them; this stub adds roles only.
            if (Store is IUserRoleStore<TUser, TKey> roles)
            {
                foreach (string role in await roles.GetRolesAsync(user))
                    id.AddClaim(new Claim(ClaimTypes.Role, role, ClaimValueTypes.String));
            }
            return id;
        }

        protected void ThrowIfDisposed()
        {
            if (disposed) throw new ObjectDisposedException(GetType().Name);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !disposed) Store.Dispose();
            disposed = true;
        }
    }

    public class UserManager<TUser> : UserManager<TUser, string> where TUser : class, IUser<string>
    {
        public UserManager(IUserStore<TUser> store) : base(store) { }
    }
}
