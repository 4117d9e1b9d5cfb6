/*
 * Accepts every identity provider: ValidateAsync adds nothing to its error list, so it always
 * returns Success.
 */
namespace NortaVio.DSS.Identity.Validators
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Microsoft.AspNet.Identity;

    public class IdentityProviderValidator<TIdentityProvider> : Microsoft.AspNet.Identity.IIdentityValidator<TIdentityProvider>
                    where TIdentityProvider : class, IIdentityProvider
    {
        /// <summary>
        /// Virtual, so subclasses can replace this result with their own checks.
        /// </summary>
        public virtual async Task<IdentityResult> ValidateAsync(TIdentityProvider item)
        {
            var errors = new List<String>();
            return await Task.FromResult(errors.Count > 0 ? IdentityResult.Failed(errors.ToArray()) : IdentityResult.Success);
        }
    }
}
