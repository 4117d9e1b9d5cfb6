/*
 * Accepts every relying party: ValidateAsync returns Success without reading the item, so even a
 * null item passes.
 */
namespace NortaVio.DSS.Identity.Validators
{
    using System;
    using System.Threading.Tasks;

    using Microsoft.AspNet.Identity;

    public class RelyingPartyValidator<TRelyingParty> : Microsoft.AspNet.Identity.IIdentityValidator<TRelyingParty>
                    where TRelyingParty : class, IRelyingParty
    {
        /// <summary>
        /// Virtual, so subclasses can add their own checks.
        /// </summary>
        public virtual async Task<IdentityResult> ValidateAsync(TRelyingParty item)
        {
            return await Task.FromResult(IdentityResult.Success);
        }
    }
}
