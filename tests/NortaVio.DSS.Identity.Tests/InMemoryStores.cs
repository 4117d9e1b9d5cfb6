/*
 * In-memory identity stores for tests: a user type with settable properties, a store keeping users
 * in a public list and groups in a dictionary keyed by user Id, and a subclass adding per-user RDN
 * lists. Every async member returns an already completed task, so callers may block on Result.
 * Subscription members other than the per-method lookup, and most RDN members, throw
 * NotSupportedException, so reaching them fails the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;

namespace NortaVio.DSS.Identity.Tests
{
    /// <summary>
    /// A plain property bag implementing IDssUser; the shown tests set only UserName, Thumbprint
    /// and DnHash and leave the rest at defaults.
    /// </summary>
    public class TestUser : IDssUser
    {
        /// <summary>
        /// Each instance gets a fresh GUID string, so users are distinct by Id without setting it;
        /// every lookup in the stores compares this Id.
        /// </summary>
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        public string LoweredUserName { get; set; }
        public string Thumbprint { get; set; }
        public bool IsLockedOut { get; set; }
        public string PasswordQuestion { get; set; }
        public string PasswordAnswer { get; set; }
        public bool IsAnonymous { get; set; }
        public bool IsApproved { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastActivityDate { get; set; }
        public DateTime LastLoginDate { get; set; }
        public DateTime LastPasswordChangedDate { get; set; }
        public DateTime LastLockoutDate { get; set; }
        public int FailedPasswordAttemptCount { get; set; }
        public DateTime FailedPasswordAttemptWindowStart { get; set; }
        public int FailedPasswordAnswerAttemptCount { get; set; }
        public DateTime FailedPasswordAnswerAttemptWindowStart { get; set; }
        public string Comment { get; set; }
        public string DnHash { get; set; }
    }

    /// <summary>Users and their groups in lists.</summary>
    public class InMemoryUserStore : IUserGroupStore<TestUser>, IQueryableUserStore<TestUser, string>, IAuthnMethodSubscriptionStore<TestUser>
    {
        /// <summary>
        /// Public so tests can seed users directly; Users and the Find methods read it live, so a
        /// change made after seeding, such as a new thumbprint, is seen at once.
        /// </summary>
        public readonly List<TestUser> UserList = new List<TestUser>();
        /// <summary>
        /// Group lists keyed by user Id; a user with no entry has no groups yet.
        /// </summary>
        private readonly Dictionary<string, List<UserGroupInfo>> groups = new Dictionary<string, List<UserGroupInfo>>();

        public IQueryable<TestUser> Users => UserList.AsQueryable();
        /// <summary>
        /// Persists nothing: the objects in UserList are the stored state, so any change to a user
        /// is already visible.
        /// </summary>
        public Task UpdateAsync(TestUser user) => Task.FromResult(0);
        public TestUser FindById(string userId) => UserList.FirstOrDefault(u => u.Id == userId);
        public Task<TestUser> FindByIdAsync(string userId) => Task.FromResult(FindById(userId));
        /// <summary>
        /// Exact, case-sensitive name match; null when no user has that name.
        /// </summary>
        public Task<TestUser> FindByNameAsync(string userName) => Task.FromResult(UserList.FirstOrDefault(u => u.UserName == userName));
        /// <summary>
        /// A user with no entry gets a new list that is not stored, so reads and removals through
        /// it change nothing.
        /// </summary>
        public IList<UserGroupInfo> GetGroups(TestUser user) => groups.TryGetValue(user.Id, out var g) ? g : new List<UserGroupInfo>();
        /// <summary>
        /// Creates the user's list on first add through the assignment expression, then appends
        /// without checking for an existing entry.
        /// </summary>
        public Task AddToGroupAsync(TestUser user, UserGroupInfo group) { (groups.TryGetValue(user.Id, out var g) ? g : groups[user.Id] = new List<UserGroupInfo>()).Add(group); return Task.FromResult(0); }
        public Task RemoveFromGroupAsync(TestUser user, UserGroupInfo group) { GetGroups(user).Remove(group); return Task.FromResult(0); }
        /// <summary>
        /// List.Contains uses the group type's Equals; the tests pass the same instance each time.
        /// </summary>
        public Task<bool> IsInGroupAsync(TestUser user, UserGroupInfo group) => Task.FromResult(GetGroups(user).Contains(group));
        /// <summary>
        /// Replaces the user's whole group list with a copy of newGroups rather than merging.
        /// </summary>
        public Task MoveToGroupsAsync(TestUser user, IEnumerable<UserGroupInfo> newGroups) { groups[user.Id] = newGroups.ToList(); return Task.FromResult(0); }
        /// <summary>
        /// Returns an empty list for any user and method, so no subscriptions are ever found.
        /// </summary>
        public Task<IList<AuthnMethodSubscriptionInfo>> GetAuthnMethodsSubscriptionsAsync(TestUser user, IAuthenticationMethod method) => Task.FromResult<IList<AuthnMethodSubscriptionInfo>>(new List<AuthnMethodSubscriptionInfo>());
        public Task<IList<AuthnMethodSubscriptionInfo>> GetExpiredSubscriptionsAsync() => throw new NotSupportedException();
        public Task<IList<AuthnMethodSubscriptionInfo>> GetAuthnMethodsSubscriptionAsync(TestUser user) => throw new NotSupportedException();
        public Task AddAuthnMethodSubscription(TestUser user, AuthnMethodSubscriptionInfo method) => throw new NotSupportedException();
        public Task UpdateAuthnMethodSubscription(TestUser user, AuthnMethodSubscriptionInfo method) => throw new NotSupportedException();
        public Task RemoveAuthnMethodSubscription(TestUser user, AuthnMethodSubscriptionInfo method) => throw new NotSupportedException();
        public Task AddAuthnMethodSubscriptionAsync(TestUser user, AuthnMethodSubscriptionInfo method) => throw new NotSupportedException();
        public Task UpdateAuthnMethodSubscriptionAsync(TestUser user, AuthnMethodSubscriptionInfo method, string serial, DateTime? expiration) => throw new NotSupportedException();
        public Task RemoveAuthnMethodSubscriptionAsync(TestUser user, AuthnMethodSubscriptionInfo method) => throw new NotSupportedException();
        public void Dispose() { }
    }

    /// <summary>Users with their rdns in lists.</summary>
    public class InMemoryRdnUserStore : InMemoryUserStore, IUserRdnStore<TestUser>
    {
        /// <summary>
        /// Keyed by user Id; a test must seed an entry, because GetRdnsAsync and RemoveRdnAsync
        /// index it directly and throw KeyNotFoundException for an unknown user.
        /// </summary>
        public readonly Dictionary<string, List<UserRdnInfo>> Rdns = new Dictionary<string, List<UserRdnInfo>>();

        /// <summary>
        /// Returns a copy, so a caller may remove RDNs while walking the result without changing
        /// the list it walks.
        /// </summary>
        public Task<IList<UserRdnInfo>> GetRdnsAsync(TestUser user) => Task.FromResult<IList<UserRdnInfo>>(Rdns[user.Id].ToList());
        public Task RemoveRdnAsync(TestUser user, UserRdnInfo rdn) { Rdns[user.Id].Remove(rdn); return Task.FromResult(0); }
        public Task AddRdnAsync(TestUser user, UserRdnInfo rdn) => throw new NotSupportedException();
        public Task UpdateRdnAsync(TestUser user, UserRdnInfo rdn) => throw new NotSupportedException();
        public Task<TestUser> FindByRdnsAsync(IEnumerable<UserRdnInfo> userRdns) => throw new NotSupportedException();
        public Task<TestUser> FindByDnHashAsync(string dnHash) => throw new NotSupportedException();
    }
}
