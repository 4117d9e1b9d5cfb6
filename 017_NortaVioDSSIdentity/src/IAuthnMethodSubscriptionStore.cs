using System.Collections.Generic;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// User store extended with subscriptions to authentication methods.
    /// </summary>
    public interface IAuthnMethodSubscriptionStore<TUser> : IDssUserStore<TUser> where TUser : class, IDssUser
    {
        /// <summary>
        /// Returns subscriptions of all users, not scoped to a single user.
        /// </summary>
        Task<IList<AuthnMethodSubscriptionInfo>> GetExpiredSubscriptionsAsync();

        Task<IList<AuthnMethodSubscriptionInfo>> GetAuthnMethodsSubscriptionAsync(TUser user);

        Task AddAuthnMethodSubscription(TUser user, AuthnMethodSubscriptionInfo method);
        Task UpdateAuthnMethodSubscription(TUser user, AuthnMethodSubscriptionInfo method);
        Task RemoveAuthnMethodSubscription(TUser user, AuthnMethodSubscriptionInfo method);
    }
}
