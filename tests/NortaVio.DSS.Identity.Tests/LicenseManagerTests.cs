/*
 * Drives the five-parameter licence manager over in-memory user, licence, policy and token stores.
 * One user store is shared by the manager and the user manager passed to it. CreateGroupAsync
 * makes a licence group and installs serials into it through the manager. The tests then add
 * tokens carrying a serial to measure it against its maximum, and try installs that break the
 * per-group rules.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;
using NortaVio.DSS.Common.Utils.License;
using IdentityLicenseInfo = NortaVio.DSS.Common.Utils.License.IdentityService.IdentityLicenseInfo;
using LicenseIdentityMethodTypes = NortaVio.DSS.Common.Utils.License.IdentityService.LicenseIdentityMethodTypes;
using NortaVio.DSS.Identity.IdentityPolicies;
using NortaVio.DSS.Identity.Managers;
using NortaVio.DSS.Identity.Models;
using Xunit;

namespace NortaVio.DSS.Identity.Tests
{
    /// <summary>
    /// LicenseManager (5 type parameters, what the STS licence check uses) over in-memory stores, with the
    /// fixed trial serials (the only serials that verify here: no key is made).
    /// </summary>
    public class LicenseManagerTests
    {
        /// <summary>
        /// Kept as fields so tests can count installed licences and add tokens directly, bypassing
        /// the token manager.
        /// </summary>
        private readonly InMemoryLicenseStore licenses = new InMemoryLicenseStore();
        private readonly InMemoryTokenStore tokens = new InMemoryTokenStore();
        private readonly LicenseManager<TestUser, TestMethod, TestLicense, TestToken, IdentityPolicy> manager;

        public LicenseManagerTests()
        {
            var users = new InMemoryUserStore();
            // xUnit builds a new instance per test, so every test starts with empty stores; the
            // first argument is a fresh GUID string.
            manager = new LicenseManager<TestUser, TestMethod, TestLicense, TestToken, IdentityPolicy>(
                Guid.NewGuid().ToString(), users, licenses, new InMemoryPolicyStore(),
                new AuthTokenManager<TestToken>(tokens), new DssUserManager<TestUser>(users), new RecordingNotificationManager());
        }

        private async Task<int> CreateGroupAsync(params string[] serials)
        {
            // The group is created before any licence so each licence can carry its Id in
            // LicenseGroupId.
            var group = new IdentityLicenseGroup("Группа");
            await manager.CreateLicenseGroupAsync(group);
            foreach (string serial in serials)
            {
                // Each serial goes through CreateLicenseAsync, so the group rules apply here too
                // and a refused serial ends the helper with its exception.
                await manager.CreateLicenseAsync(new TestLicense { SerialNumber = serial, OrganizationName = "", LicenseGroupId = group.Id });
            }

            return group.Id;
        }

        [Fact]
        public async Task TokenLicenseIsFreeWhileTokensCarryingItAreBelowItsMaximum()
        {
            int groupId = await CreateGroupAsync(IdentityLicenseInfo.TrialSerialCloudCsp);
            // Nine tokens carry the serial: the licence is expected free at nine and full once a
            // tenth is added, so its maximum is ten.
            for (int i = 0; i < 9; i++)
            {
                tokens.List.Add(new TestToken { LicenseSerialNumber = IdentityLicenseInfo.TrialSerialCloudCsp });
            }

            // Looks up by method type and licence group Id; result reports success beside the
            // licence returned.
            IdentityLicenseInfo free = manager.FindFreeTokenLicenseForNewUser(LicenseIdentityMethodTypes.CloudCsp, groupId, out IdentityResult result);
            Assert.True(result.Succeeded);
            Assert.Equal(IdentityLicenseInfo.TrialSerialCloudCsp, free.SerialNumber);
            // The assigned count matches the nine tokens whose LicenseSerialNumber is this serial.
            Assert.Equal(9, manager.GetAssignedUsersNumber(free));

            tokens.List.Add(new TestToken { LicenseSerialNumber = IdentityLicenseInfo.TrialSerialCloudCsp });
            // At ten tokens the lookup returns null, fails the result and sets Exceeded on the
            // same licence object returned before.
            Assert.Null(manager.FindFreeTokenLicenseForNewUser(LicenseIdentityMethodTypes.CloudCsp, groupId, out result));
            Assert.False(result.Succeeded);
            Assert.True(free.State.HasFlag(LicenseState.Exceeded));

            // A user outside every licence group gets no licence either.
            Assert.Null(manager.FindFreeTokenLicenseForNewUser(LicenseIdentityMethodTypes.CloudCsp, null, out result));
            Assert.False(result.Succeeded);
        }

        [Fact]
        public async Task CreateLicenseKeepsTheGroupRules()
        {
            int groupId = await CreateGroupAsync(IdentityLicenseInfo.TrialSerialMobileAuth);
            // The one mobile trial licence installed in the group appears in MobileAuthLicenses.
            Assert.Single(manager.MobileAuthLicenses);

            // myDSS and DSS Client licences exclude each other within a group.
            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => manager.CreateLicenseAsync(
                new TestLicense { SerialNumber = IdentityLicenseInfo.TrialSerialMyDssAuth, OrganizationName = "", LicenseGroupId = groupId }));
            Assert.Contains("(myDSS)", error.Message);

            // A serial already installed in the group is refused with the already-installed
            // message.
            error = await Assert.ThrowsAsync<InvalidOperationException>(() => manager.CreateLicenseAsync(
                new TestLicense { SerialNumber = IdentityLicenseInfo.TrialSerialMobileAuth, OrganizationName = "", LicenseGroupId = groupId }));
            Assert.Equal("Лицензия уже инсталлирована.", error.Message);

            // A licence with no LicenseGroupId is refused, and the message names that property.
            error = await Assert.ThrowsAsync<InvalidOperationException>(() => manager.CreateLicenseAsync(
                new TestLicense { SerialNumber = IdentityLicenseInfo.TrialSerialSimAuth, OrganizationName = "" }));
            Assert.Contains("LicenseGroupId", error.Message);

            // A serial that does not verify is refused with the parser's reason.
            error = await Assert.ThrowsAsync<InvalidOperationException>(() => manager.CreateLicenseAsync(
                new TestLicense { SerialNumber = "A5C00-00000-00000-00000-00000", OrganizationName = "", LicenseGroupId = groupId }));
            // Only a non-empty reason is checked, not its text.
            Assert.NotEmpty(error.Message);
            // Only the first licence reached the store; every refused call left it unchanged.
            Assert.Single(licenses.List);
        }
    }
}
