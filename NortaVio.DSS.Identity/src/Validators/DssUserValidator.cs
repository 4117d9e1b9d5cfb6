/*
 * Validates a user before it is stored. The user name must not be blank, and a non-empty
 * certificate thumbprint must not belong to another user. All messages are collected into one
 * IdentityResult.
 */
namespace NortaVio.DSS.Identity.Validators
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    using Microsoft.AspNet.Identity;
    using NortaVio.DSS.Identity.Managers;
    using NortaVio.DSS.Identity.Properties;

    /// <summary>
    /// ValidateAsync is overridden without calling the base version, so only the checks in this
    /// class run.
    /// </summary>
    public class DssUserValidator<TUser> : Microsoft.AspNet.Identity.UserValidator<TUser> where TUser : class, IDssUser
    {
        public DssUserValidator(DssUserManager<TUser> manager) : base(manager)
        {
            Manager = manager;
        }

        private DssUserManager<TUser> Manager { get; set; }

        public override async Task<IdentityResult> ValidateAsync(TUser item)
        {
            var errors = new List<string>();
            // Настраиваем доступные символы для имени
            AllowOnlyAlphanumericUserNames = false;

            // AllowOnlyAlphanumericUserNames was just set to false, so ValidateUserName checks
            // only for a blank name and skips the character pattern.
            await ValidateUserName(item, errors);

            // Проверяем на присутствие сертификата в БД
            if (!string.IsNullOrEmpty(item.Thumbprint))
            {
                // The user itself is excluded by Id, so re-validating a stored user with its own
                // thumbprint passes. The comparison is exact.
                if (Manager.Users.Any(x => x.Thumbprint == item.Thumbprint
                    && x.Id != item.Id))
                {
                    errors.Add(string.Format("Отпечаток сертификата {0} уже зарегистрирован в БД", item.Thumbprint));
                }
            }

            return await Task.FromResult(errors.Count > 0 ? IdentityResult.Failed(errors.ToArray()) : IdentityResult.Success);
        }

        /// <summary>
        /// Appends at most one message and returns an already completed task. When the pattern
        /// check is enabled, only ASCII letters, digits, @, _ and . are allowed, so "a.b@c" passes
        /// and "a b" fails.
        /// </summary>
        private Task ValidateUserName(TUser user, List<string> errors)
        {
            if (string.IsNullOrWhiteSpace(user.UserName))
            {
                errors.Add(String.Format(CultureInfo.CurrentCulture, Resources.PropertyTooShort, "Name"));
            }
            else if (AllowOnlyAlphanumericUserNames && !Regex.IsMatch(user.UserName, "^[A-Za-z0-9@_\\.]+$"))
            {
                // If any characters are not letters or digits, its an illegal user name
                errors.Add(String.Format(CultureInfo.CurrentCulture, Resources.InvalidUserName, user.UserName));
            }

            return Task.FromResult(0);
        }

    }
}
