using System;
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

        /// <summary>
        /// Subscriptions of the user to the given method; a null method returns all of them.
        /// </summary>
        Task<IList<AuthnMethodSubscriptionInfo>> GetAuthnMethodsSubscriptionsAsync(TUser user, IAuthenticationMethod authnMethod);

        Task AddAuthnMethodSubscription(TUser user, AuthnMethodSubscriptionInfo method);
        Task UpdateAuthnMethodSubscription(TUser user, AuthnMethodSubscriptionInfo method);
        Task RemoveAuthnMethodSubscription(TUser user, AuthnMethodSubscriptionInfo method);

        Task AddAuthnMethodSubscriptionAsync(TUser user, AuthnMethodSubscriptionInfo method);
        /// <summary>
        /// Moves the subscription to another license serial with a new expiry (null: no expiry).
        /// </summary>
        Task UpdateAuthnMethodSubscriptionAsync(TUser user, AuthnMethodSubscriptionInfo method, string licenseSerial, DateTime? expirationTime);
        Task RemoveAuthnMethodSubscriptionAsync(TUser user, AuthnMethodSubscriptionInfo method);
    }
}
