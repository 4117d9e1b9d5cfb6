/*
 * Combines several user validators into one. Each validator is awaited in turn, in the order the
 * sequence yields them. The error messages of every failing validator are gathered into a single
 * failed result.
 */
namespace NortaVio.DSS.Identity.Validators
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Microsoft.AspNet.Identity;

    using NortaVio.DSS.Identity.Managers;

    public class AggregatedUserValidator<TUser> : Microsoft.AspNet.Identity.IIdentityValidator<TUser> where TUser : class, IDssUser
    {
        private readonly DssUserManager<TUser> userManager;
        private IEnumerable<UserValidator<TUser>> vaidators;

        public AggregatedUserValidator(DssUserManager<TUser> userManager, IEnumerable<UserValidator<TUser>> userValidators)
        {
            this.userManager = userManager;
            vaidators = userValidators;
        }

        /// <summary>
        /// Every validator runs even after an earlier one fails. With no validators, or none
        /// failing, the result is Success.
        /// </summary>
        public async Task<IdentityResult> ValidateAsync(TUser item)
        {
            var errors = new List<string>();
            foreach (var validator in vaidators)
            {
                var result = await validator.ValidateAsync(item);
                if (!result.Succeeded)
                {
                    errors.AddRange(result.Errors);
                }
            }

            return errors.Count > 0 ? IdentityResult.Failed(errors.ToArray()) : IdentityResult.Success;
        }
    }

}
