// Stand-in for ASP.NET Identity 2 (Microsoft.AspNet.Identity.Core): checks user name (and e-mail) of a user.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public class UserValidator<TUser, TKey> : IIdentityValidator<TUser> where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
    {
        public UserValidator(UserManager<TUser, TKey> manager)
        {
            Manager = manager ?? throw new ArgumentNullException(nameof(manager));
            AllowOnlyAlphanumericUserNames = true;
        }

        public bool AllowOnlyAlphanumericUserNames { get; set; }

        /// <summary>
        /// Never read in this stub; ASP.NET Identity then also requires a valid e-mail that no
        /// other user has.
        /// </summary>
        public bool RequireUniqueEmail { get; set; }

        private UserManager<TUser, TKey> Manager { get; set; }

        public virtual async Task<IdentityResult> ValidateAsync(TUser item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            var errors = new List<string>();
            if (string.IsNullOrWhiteSpace(item.UserName))
            {
                errors.Add(string.Format(CultureInfo.CurrentCulture, "{0} cannot be null or empty.", "Name"));
            }
            else if (AllowOnlyAlphanumericUserNames && !Regex.IsMatch(item.UserName, @"^[A-Za-z0-9@_\.]+$"))
            {
                errors.Add(string.Format(CultureInfo.CurrentCulture, "User name {0} is invalid, can only contain letters or digits.", item.UserName));
            }
            else
            {
                TUser owner = await Manager.FindByNameAsync(item.UserName);
                if (owner != null && !owner.Id.Equals(item.Id))
                    errors.Add(string.Format(CultureInfo.CurrentCulture, "Name {0} is already taken.", item.UserName));
            }
            return errors.Count > 0 ? IdentityResult.Failed(errors.ToArray()) : IdentityResult.Success;
        }
    }

    public class UserValidator<TUser> : UserValidator<TUser, string> where TUser : class, IUser<string>
    {
        public UserValidator(UserManager<TUser, string> manager) : base(manager) { }
    }
}
