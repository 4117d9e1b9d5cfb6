/*
 * Exercises the generic user manager over the in-memory stores. It covers group membership through
 * AddToGroupAsync and IsInGroupAsync, the thumbprint check on a group change, and ReplaceRdnsAsync
 * with an empty set.
 */
using System.Collections.Generic;
using System.Linq;
using NortaVio.DSS.Identity.Managers;
using Xunit;

namespace NortaVio.DSS.Identity.Tests
{
    public class DssUserManagerTests
    {
        [Fact]
        public void AddToGroup_AddsOnce_RefusesRepeat_AndFailsValidationOnDuplicateThumbprint()
        {
            // Both users sit in the list the manager queries, so the later check can see that
            // alice already holds AA11 when bob is given it.
            var store = new InMemoryUserStore();
            var alice = new TestUser { UserName = "alice", Thumbprint = "AA11" };
            var bob = new TestUser { UserName = "bob", Thumbprint = "BB22" };
            store.UserList.AddRange(new[] { alice, bob });
            var group = new UserGroupInfo();
            using (var manager = new DssUserManager<TestUser>(store))
            {
                Assert.True(manager.AddToGroupAsync(alice.Id, group).Result.Succeeded);
                Assert.True(manager.IsInGroupAsync(alice.Id, group).Result);

                // A second add of the same group is refused with exactly one error rather than
                // recorded twice.
                var repeat = manager.AddToGroupAsync(alice.Id, group).Result;
                Assert.False(repeat.Succeeded);
                Assert.Equal("Пользователь уже принадлежит группе", repeat.Errors.Single());

                // DssUserValidator runs on the update that follows: the thumbprint belongs to another user.
                bob.Thumbprint = "AA11";
                var duplicate = manager.AddToGroupAsync(bob.Id, group).Result;
                Assert.False(duplicate.Succeeded);
                Assert.Equal("Отпечаток сертификата AA11 уже зарегистрирован в БД", duplicate.Errors.Single());
            }
        }

        [Fact]
        public void ReplaceRdns_WithNoRdns_ClearsTheDnHash()
        {
            // The RDN-capable store is needed here, and alice's entry is seeded because the store
            // indexes Rdns by user Id directly.
            var store = new InMemoryRdnUserStore();
            var alice = new TestUser { UserName = "alice", DnHash = "hash of CN=alice" };
            store.UserList.Add(alice);
            store.Rdns[alice.Id] = new List<UserRdnInfo> { new UserRdnInfo { Value = "alice" } };
            using (var manager = new DssUserManager<TestUser>(store))
            {
                // An empty array replaces all RDNs: the list is expected to end up empty and
                // DnHash to become null.
                Assert.True(manager.ReplaceRdnsAsync(alice.Id, new UserRdnInfo[0]).Result.Succeeded);
                Assert.Empty(store.Rdns[alice.Id]);
                Assert.Null(alice.DnHash);
            }
        }
    }
}
