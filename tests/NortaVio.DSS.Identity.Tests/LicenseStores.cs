/*
 * Minimal list-backed implementations of the licence, token and policy stores and the notification
 * manager. Licences, tokens and messages are public lists, so tests add or count entries directly,
 * and each queryable property reads the same list. Updates store nothing, because the objects in
 * the lists are the stored state. Every token-store lookup throws NotSupportedException, which
 * leaves AuthnTokens as the only way to read tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NortaVio.DSS.Common.Notification;
using NortaVio.DSS.Common.UserManagementService;
using NortaVio.DSS.Common.Notification.Interfaces;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Identity.IdentityPolicies;
using NortaVio.DSS.Identity.Model;

namespace NortaVio.DSS.Identity.Tests
{
    /// <summary>
    /// SerialNumber is the key that FindById and DeleteAsync match on; LicenseGroupId ties the
    /// licence to a licence group.
    /// </summary>
    public class TestLicense : ILicense
    {
        public string SerialNumber { get; set; }
        public string OrganizationName { get; set; }
        public int? Counter { get; set; }
        public int? LicenseGroupId { get; set; }
    }

    /// <summary>
    /// LicenseSerialNumber links a token to the licence it uses; the licence tests count tokens
    /// through this field.
    /// </summary>
    public class TestToken : IAuthnToken
    {
        public long Id { get; set; }
        public string Serial { get; set; }
        public string TokenType { get; set; }
        public string Secret { get; set; }
        public string Parameters { get; set; }
        public string DynamicParameters { get; set; }
        public string LicenseSerialNumber { get; set; }
    }

    /// <summary>
    /// Used only as a type argument of the licence manager; the shown tests never create one.
    /// </summary>
    public class TestMethod : IAuthenticationMethod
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

    public class InMemoryLicenseStore : ILicenseStore<TestLicense>
    {
        public readonly List<TestLicense> List = new List<TestLicense>();
        public IQueryable<TestLicense> Licenses => List.AsQueryable();
        /// <summary>
        /// Appends as given; this store checks neither serial nor group.
        /// </summary>
        public Task CreateAsync(TestLicense license) { List.Add(license); return Task.FromResult(0); }
        public Task UpdateAsync(TestLicense license) => Task.FromResult(0);
        public Task UpdateCounterAsync(TestLicense license) => Task.FromResult(0);
        /// <summary>
        /// Removes every licence with that serial; an unknown serial removes nothing.
        /// </summary>
        public Task DeleteAsync(string serialNumber) { List.RemoveAll(l => l.SerialNumber == serialNumber); return Task.FromResult(0); }
        public Task<TestLicense> FindByIdAsync(int id) => throw new NotSupportedException();
        /// <summary>
        /// Matches on SerialNumber despite the method name, returning null when none matches.
        /// </summary>
        public TestLicense FindById(string serialNumber) => List.FirstOrDefault(l => l.SerialNumber == serialNumber);
        public void Dispose() { }
    }

    public class InMemoryTokenStore : IAuthTokenStore<TestToken>
    {
        public readonly List<TestToken> List = new List<TestToken>();
        /// <summary>
        /// A live view of List, so a token a test adds is seen by the next query.
        /// </summary>
        public IQueryable<TestToken> AuthnTokens => List.AsQueryable();
        public Task CreateAsync(TestToken token) { List.Add(token); return Task.FromResult(0); }
        public Task UpdateAsync(TestToken token) => Task.FromResult(0);
        public Task CreateForUserAsync(TestToken token, string userId) => throw new NotSupportedException();
        public Task DeleteAsync(TestToken token) => throw new NotSupportedException();
        public Task<TestToken> FindByIdAsync(long id) => throw new NotSupportedException();
        public Task<TestToken> FindBySerialAsync(string serial) => throw new NotSupportedException();
        public TestToken FindBySerial(string serial) => throw new NotSupportedException();
        public Task<TestToken> FindByUserIdAndTokenTypesAsync(string userId, params string[] tokenTypes) => throw new NotSupportedException();
        public TestToken FindByUserIdAndTokenTypes(string userId, params string[] tokenTypes) => throw new NotSupportedException();
        public void DeleteByProfileId(int profileId) => throw new NotSupportedException();
        public IList<AuthnToken> FindByProfileId(int id, bool assignedOnly = false) => throw new NotSupportedException();
        public void Dispose() { }
    }

    public class InMemoryPolicyStore : IIdentityPolicyStore<IdentityPolicy>
    {
        /// <summary>
        /// Policies in creation order; Id is assigned by CreateAsync.
        /// </summary>
        private readonly List<IdentityPolicy> list = new List<IdentityPolicy>();
        /// <summary>
        /// Attached group Ids keyed by policy Id, set wholesale by SetAttachedGroupsAsync.
        /// </summary>
        private readonly Dictionary<int, IList<int>> attached = new Dictionary<int, IList<int>>();
        public IQueryable<IdentityPolicy> Policies => list.AsQueryable();
        /// <summary>
        /// Numbers policies from the list size: into an empty store the first gets Id 1 and the
        /// next gets 2.
        /// </summary>
        public Task CreateAsync(IdentityPolicy policy) { policy.Id = list.Count + 1; list.Add(policy); return Task.FromResult(0); }
        public Task UpdateAsync(IdentityPolicy policy) => Task.FromResult(0);
        public Task DeleteAsync(IdentityPolicy policy) { list.Remove(policy); return Task.FromResult(0); }
        public Task<IdentityPolicy> FindByIdAsync(int policyId) => Task.FromResult(list.FirstOrDefault(p => p.Id == policyId));
        /// <summary>
        /// Keeps policies of the requested type whose attached groups include groupId; a policy
        /// never attached matches no group.
        /// </summary>
        public Task<IList<IdentityPolicy>> FindByGroupIdAsync(int groupId, IdentityPolicyTypes policyType) =>
            Task.FromResult<IList<IdentityPolicy>>(list.Where(p => p.Type == policyType && GetAttachedGroups(p).Contains(groupId)).ToList());
        /// <summary>
        /// A policy with no entry gets a new empty list that is not stored.
        /// </summary>
        public IList<int> GetAttachedGroups(IdentityPolicy policy) => attached.TryGetValue(policy.Id, out var g) ? g : new List<int>();
        /// <summary>
        /// Stores the caller's list itself, not a copy, so the caller's later edits show here.
        /// </summary>
        public Task SetAttachedGroupsAsync(IdentityPolicy policy, IList<int> groupIds) { attached[policy.Id] = groupIds; return Task.FromResult(0); }
        public void Dispose() { }
    }

    /// <summary>Keeps the messages it is given.</summary>
    public class RecordingNotificationManager : INotificationManager
    {
        /// <summary>
        /// Messages from both Notify overloads, in call order.
        /// </summary>
        public readonly List<DSSMessage> Messages = new List<DSSMessage>();
        public void Notify(DSSMessage message) => Messages.Add(message);
        /// <summary>
        /// Records the message and reports success every time.
        /// </summary>
        public bool Notify(DSSMessage message, bool isCritical) { Messages.Add(message); return true; }
        public INotificationTraceLog TraceLog { get; set; }
        public INotificationEventLog EventLog { get; set; }
        public void Dispose() { }
    }
}
