/*
 * User store extension that adds, reads by policy type, updates and deletes a user's policy;
 * deletion takes only the user, not a policy.
 */
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Store for manupulating user password policy
    /// </summary>
    public interface IUserPolicyStore<TUser> : IDssUserStore<TUser> where TUser : class, IDssUser
    {
        Task AddPolicyAsync(TUser user, IdentityUserPolicy policy);
        Task<IdentityUserPolicy> GetPolicyAsync(TUser user, PolicyType type);
        Task UpdatePolicyAsync(TUser user, IdentityUserPolicy policy);
        Task DeletePolicyAsync(TUser user);
    }
}
