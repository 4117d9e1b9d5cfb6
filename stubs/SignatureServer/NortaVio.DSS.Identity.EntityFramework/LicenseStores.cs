// Stand-in for the identity service's users, authentication methods, licences, tokens and policies and their stores
// (NortaVio.DSS.Identity.EntityFramework), as the licence manager of NortaVio.DSS.Identity reads them: over the
// in-memory tables of DssIdentityDbContext, loaded from the stand-in database of its connection string.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NortaVio.DSS.Common.UserManagementService;
using NortaVio.DSS.Identity.EntityFramework.Entities;
using NortaVio.DSS.Identity.IdentityPolicies;
using NortaVio.DSS.Identity.Users;

namespace NortaVio.DSS.Identity.Users
{
    /// <summary>Пользователь Центра Идентификации.</summary>
    public class DssUser : IDssUser
    {
        public string Id { get; set; }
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
}

namespace NortaVio.DSS.Identity.EntityFramework.Entities
{
    /// <summary>Метод аутентификации.</summary>
    public class AuthnMethod : IAuthenticationMethod
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public AuthnType AuthnType { get; set; }
        public AuthnLevel AuthnLevel { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public string Icon { get; set; }
    }

    /// <summary>Лицензия Центра Идентификации.</summary>
    public class License : ILicense
    {
        public string SerialNumber { get; set; }
        public string OrganizationName { get; set; }
        public int? Counter { get; set; }
        public int? LicenseGroupId { get; set; }
    }

    /// <summary>Устройство аутентификации (токен).</summary>
    public class AuthnToken : IAuthnToken
    {
        public long Id { get; set; }
        public string Serial { get; set; }
        public string TokenType { get; set; }
        public string Secret { get; set; }
        public string Parameters { get; set; }
        public string DynamicParameters { get; set; }
        public string LicenseSerialNumber { get; set; }
        public string UserId { get; set; }
    }

    /// <summary>Политика Центра Идентификации и привязанные к ней группы.</summary>
    public class IdentityPolicyEntity : IdentityPolicy
    {
        public List<int> GroupIds { get; set; } = new List<int>();
    }

    /// <summary>Подписка пользователя на метод аутентификации.</summary>
    public class AuthnMethodSubscription
    {
        public string UserId { get; set; }
        public int MethodId { get; set; }
        public DateTime? ExpirationTime { get; set; }
        public bool IsBlocked { get; set; }
        public string LicenseSerial { get; set; }
    }
}

namespace NortaVio.DSS.Identity.EntityFramework.Store
{
    public class RdnStore : IDisposable
    {
        public RdnStore(DssIdentityDbContext context)
        {
        }

        public void Dispose()
        {
        }
    }

    public class AuthMethodStore : IDisposable
    {
        public AuthMethodStore(DssIdentityDbContext context)
        {
            Context = context;
        }

        public DssIdentityDbContext Context { get; }

        public void Dispose()
        {
        }
    }

    public class IdentityGroupStore : IDisposable
    {
        public IdentityGroupStore(DssIdentityDbContext context)
        {
        }

        public void Dispose()
        {
        }
    }

    public class DssRoleStore : IDisposable
    {
        public DssRoleStore(DssIdentityDbContext context)
        {
        }

        public void Dispose()
        {
        }
    }

    public class DssUserStore : IAuthnMethodSubscriptionStore<DssUser>
    {
        private readonly DssIdentityDbContext context;
        private readonly AuthMethodStore authMethodStore;

        public DssUserStore(DssIdentityDbContext context, RdnStore rdnStore, AuthMethodStore authMethodStore,
            IdentityProviderStore identityProviderStore, IdentityGroupStore identityGroupStore, DssRoleStore roleStore)
        {
            this.context = context;
            this.authMethodStore = authMethodStore;
        }

        public DssUser FindById(string userId) => context.Users.FirstOrDefault(u => u.Id == userId);
        public Task<DssUser> FindByIdAsync(string userId) => Task.FromResult(FindById(userId));
        public Task<DssUser> FindByNameAsync(string userName) => Task.FromResult(context.Users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase)));
        public Task UpdateAsync(DssUser user) => Task.CompletedTask;

        private IList<AuthnMethodSubscriptionInfo> Subscriptions(Func<AuthnMethodSubscription, bool> filter) =>
            context.AuthnMethodSubscriptions.Where(filter).Select(s => new AuthnMethodSubscriptionInfo
            {
                Method = authMethodStore.Context.AuthnMethods.FirstOrDefault(m => m.Id == s.MethodId),
                UserId = s.UserId, ExpirationTime = s.ExpirationTime, IsBlocked = s.IsBlocked, LicenseSerial = s.LicenseSerial
            }).ToList();

        private AuthnMethodSubscription Find(DssUser user, AuthnMethodSubscriptionInfo method) =>
            context.AuthnMethodSubscriptions.FirstOrDefault(s => s.UserId == user.Id && s.MethodId == method.Method.Id);

        public Task<IList<AuthnMethodSubscriptionInfo>> GetExpiredSubscriptionsAsync() =>
            Task.FromResult<IList<AuthnMethodSubscriptionInfo>>(Subscriptions(s => s.ExpirationTime < DateTime.Now));
        public Task<IList<AuthnMethodSubscriptionInfo>> GetAuthnMethodsSubscriptionAsync(DssUser user) =>
            Task.FromResult(Subscriptions(s => s.UserId == user.Id));
        public Task<IList<AuthnMethodSubscriptionInfo>> GetAuthnMethodsSubscriptionsAsync(DssUser user, IAuthenticationMethod authnMethod) =>
            Task.FromResult(Subscriptions(s => s.UserId == user.Id && s.MethodId == authnMethod.Id));

        public Task AddAuthnMethodSubscription(DssUser user, AuthnMethodSubscriptionInfo method)
        {
            context.AuthnMethodSubscriptions.Add(new AuthnMethodSubscription
            {
                UserId = user.Id, MethodId = method.Method.Id, ExpirationTime = method.ExpirationTime, IsBlocked = method.IsBlocked, LicenseSerial = method.LicenseSerial
            });
            return Task.CompletedTask;
        }

        public Task UpdateAuthnMethodSubscription(DssUser user, AuthnMethodSubscriptionInfo method) =>
            UpdateAuthnMethodSubscriptionAsync(user, method, method.LicenseSerial, method.ExpirationTime);

        public Task RemoveAuthnMethodSubscription(DssUser user, AuthnMethodSubscriptionInfo method)
        {
            context.AuthnMethodSubscriptions.Remove(Find(user, method));
            return Task.CompletedTask;
        }

        public Task AddAuthnMethodSubscriptionAsync(DssUser user, AuthnMethodSubscriptionInfo method) => AddAuthnMethodSubscription(user, method);

        public Task UpdateAuthnMethodSubscriptionAsync(DssUser user, AuthnMethodSubscriptionInfo method, string licenseSerial, DateTime? expirationTime)
        {
            var subscription = Find(user, method);
            subscription.IsBlocked = method.IsBlocked;
            subscription.LicenseSerial = licenseSerial;
            subscription.ExpirationTime = expirationTime;
            return Task.CompletedTask;
        }

        public Task RemoveAuthnMethodSubscriptionAsync(DssUser user, AuthnMethodSubscriptionInfo method) => RemoveAuthnMethodSubscription(user, method);

        public void Dispose()
        {
        }
    }

    public class LicenseStore : ILicenseStore<License>
    {
        private readonly DssIdentityDbContext context;

        public LicenseStore(DssIdentityDbContext context)
        {
            this.context = context;
        }

        public IQueryable<License> Licenses => context.Licenses.AsQueryable();
        public License FindById(string serialNumber) => context.Licenses.FirstOrDefault(l => l.SerialNumber == serialNumber);
        public Task<License> FindByIdAsync(int id) => throw new NotSupportedException();

        public Task CreateAsync(License license)
        {
            context.Licenses.Add(license);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Neither update writes anything. Callers change the listed object in place, and that
        /// change lasts only as long as the list, whereas with EF6 an update is saved only through
        /// SaveChanges.
        /// </summary>
        public Task UpdateAsync(License license) => Task.CompletedTask;
        public Task UpdateCounterAsync(License license) => Task.CompletedTask;

        public Task DeleteAsync(string serialNumber)
        {
            context.Licenses.RemoveAll(l => l.SerialNumber == serialNumber);
            return Task.CompletedTask;
        }

        public void Dispose()
        {
        }
    }

    public class IdentityPolicyStore : IIdentityPolicyStore<IdentityPolicyEntity>
    {
        private readonly DssIdentityDbContext context;

        public IdentityPolicyStore(DssIdentityDbContext context)
        {
            this.context = context;
        }

        public IQueryable<IdentityPolicyEntity> Policies => context.IdentityPolicies.AsQueryable();
        public Task<IdentityPolicyEntity> FindByIdAsync(int policyId) => Task.FromResult(context.IdentityPolicies.FirstOrDefault(p => p.Id == policyId));
        public Task<IList<IdentityPolicyEntity>> FindByGroupIdAsync(int groupId, IdentityPolicyTypes policyType) =>
            Task.FromResult<IList<IdentityPolicyEntity>>(context.IdentityPolicies.Where(p => p.Type == policyType && p.GroupIds.Contains(groupId)).ToList());
        public IList<int> GetAttachedGroups(IdentityPolicyEntity policy) => policy.GroupIds;

        public Task SetAttachedGroupsAsync(IdentityPolicyEntity policy, IList<int> groupIds)
        {
            policy.GroupIds = groupIds.ToList();
            return Task.CompletedTask;
        }

        public Task CreateAsync(IdentityPolicyEntity policy)
        {
            // Unlike an EF6 Add, the Id is set at once as the largest existing Id plus one. For
            // example, Ids 3 and 7 give 8, and an empty table gives 0 + 1 = 1 through
            // DefaultIfEmpty.
            policy.Id = context.IdentityPolicies.Select(p => p.Id).DefaultIfEmpty().Max() + 1;
            context.IdentityPolicies.Add(policy);
            return Task.CompletedTask;
        }

        public Task UpdateAsync(IdentityPolicyEntity policy) => Task.CompletedTask;

        public Task DeleteAsync(IdentityPolicyEntity policy)
        {
            context.IdentityPolicies.Remove(policy);
            return Task.CompletedTask;
        }

        public void Dispose()
        {
        }
    }

    public class AuthTokenStore : IAuthTokenStore<AuthnToken>
    {
        private readonly DssIdentityDbContext context;

        public AuthTokenStore(DssIdentityDbContext context)
        {
            this.context = context;
        }

        public IQueryable<AuthnToken> AuthnTokens => context.AuthnTokens.AsQueryable();
        public Task<AuthnToken> FindByIdAsync(long id) => Task.FromResult(context.AuthnTokens.FirstOrDefault(t => t.Id == id));
        public AuthnToken FindBySerial(string serial) => context.AuthnTokens.FirstOrDefault(t => t.Serial == serial);
        public Task<AuthnToken> FindBySerialAsync(string serial) => Task.FromResult(FindBySerial(serial));
        public AuthnToken FindByUserIdAndTokenTypes(string userId, params string[] tokenTypes) =>
            context.AuthnTokens.FirstOrDefault(t => t.UserId == userId && tokenTypes.Contains(t.TokenType));
        public Task<AuthnToken> FindByUserIdAndTokenTypesAsync(string userId, params string[] tokenTypes) => Task.FromResult(FindByUserIdAndTokenTypes(userId, tokenTypes));

        public Task CreateAsync(AuthnToken authnToken)
        {
            context.AuthnTokens.Add(authnToken);
            return Task.CompletedTask;
        }

        public Task CreateForUserAsync(AuthnToken authnToken, string userId)
        {
            authnToken.UserId = userId;
            return CreateAsync(authnToken);
        }

        public Task UpdateAsync(AuthnToken authnToken) => Task.CompletedTask;

        public Task DeleteAsync(AuthnToken authnToken)
        {
            context.AuthnTokens.Remove(authnToken);
            return Task.CompletedTask;
        }

        public void DeleteByProfileId(int profileId) => throw new NotSupportedException();
        public IList<Model.AuthnToken> FindByProfileId(int id, bool assignedOnly = false) => throw new NotSupportedException();

        public void Dispose()
        {
        }
    }
}
