using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NortaVio.DSS.Identity.IdentityPolicies;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Store for identity policies, which are attached to groups by integer IDs.
    /// </summary>
    public interface IIdentityPolicyStore<TIdentityPolicy> : IDisposable where TIdentityPolicy : IdentityPolicy
    {
        /// <summary>
        ///     Gets a sequence of all polices.
        /// </summary>
        /// <value>
        ///     A sequence of all polices.
        /// </value>
        IQueryable<TIdentityPolicy> Policies { get; }

        /// <summary>
        ///     Creates the specified policy.
        /// </summary>
        /// <param name="policy">The policy to create.</param>
        /// <returns>
        ///     The <see cref="Task" /> used to create the policy.
        /// </returns>
        Task CreateAsync(TIdentityPolicy policy);

        /// <summary>
        ///     Update the specified policy.
        /// </summary>
        /// <param name="policy">The policy to update.</param>
        /// <returns>
        ///     The <see cref="Task" /> used to update the policy.
        /// </returns>
        Task UpdateAsync(TIdentityPolicy policy);

        /// <summary>
        ///     Deletes the specified policy.
        /// </summary>
        /// <param name="policy">The policy to delete.</param>
        /// <returns>
        ///     The <see cref="Task" /> used to delete the policy.
        /// </returns>
        Task DeleteAsync(TIdentityPolicy policy);

        /// <summary>
        ///     Finds the policy associated with the specified <paramref name="policyId" /> if any.
        /// </summary>
        /// <param name="policyId">The policy ID used to lookup a policy.</param>
        /// <returns>
        ///     The <see cref="Task" /> used to retrieve the policy.
        /// </returns>
        Task<TIdentityPolicy> FindByIdAsync(int policyId);

        /// <summary>
        ///     Finds the attached policies by group id.
        /// </summary>
        /// <param name="groupId">The group id to find policies for.</param>
        /// <param name="policyType">The type of policies to find.</param>
        /// <returns>
        ///     The <see cref="Task" /> used to retrieve the policies.
        /// </returns>
        Task<IList<TIdentityPolicy>> FindByGroupIdAsync(int groupId, IdentityPolicyTypes policyType);

        /// <summary>
        /// Gets the groups attached to the specified policy.
        /// </summary>
        /// <param name="policy">The policy.</param>
        /// <returns>A collection of group IDs.</returns>
        IList<int> GetAttachedGroups(TIdentityPolicy policy);

        /// <summary>
        /// Attaches the specified policy to or detaches it from the group.
        /// </summary>
        /// <param name="policy">The policy.</param>
        /// <param name="groupIds">The group IDs.</param>
        /// <returns>The <see cref="Task" /> used to attach\detach the policy.</returns>
        Task SetAttachedGroupsAsync(TIdentityPolicy policy, IList<int> groupIds);
    }
}
