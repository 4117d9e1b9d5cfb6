/*
 * Drives DssNortaVioviderDataManager over an in-memory MemoryStore with one provider type. The
 * tests cover creating providers, copying a provider into its source's group, deletion, state and
 * property changes, grouping and rollback through DSSTransactionManager. Assertions read both the
 * manager's views (the indexer, GroupsDescription, NortaVioviderGroups) and the store's raw
 * Providers and GroupList. Together they check how settings are split between a provider row and
 * its group row and merged back into the description. The last test covers the configuration
 * manager parsing a provider's Settings XML, strictly and leniently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaVio.DSS.Common.Cryptography.Entities;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Managers;
using NortaVio.DSS.Common.Utils;
using Xunit;

namespace NortaVio.DSS.Common.Cryptography.Tests
{
    public class DssNortaVioviderDataManagerTests
    {
        private const string Gost = "NortaVio GOST R 34.10-2012 Cryptographic Service Provider";

        private static MemoryStore NewStore()
        {
            var store = new MemoryStore();
            // The single type every Create call here picks through NortaVioviderTypes.Single().
            // Its TypeName and AssemblyName are expected to come back as "Ns.Prov, Asm".
            store.Types.Add(new NortaVioviderType { ID = 3, AssemblyName = "Asm", TypeName = "Ns.Prov", Description = "d" });
            return store;
        }

        /// <summary>
        /// Creates a provider of type 80. When no settings are given, only MasterKeyName "mk" is
        /// passed.
        /// </summary>
        private static Guid Create(DssNortaVioviderDataManager mgr, Dictionary<NortaVioviderParam, string> settings = null)
        {
            return mgr.Create(Gost, 80, settings ?? new Dictionary<NortaVioviderParam, string> { { NortaVioviderParam.MasterKeyName, "mk" } },
                mgr.NortaVioviderTypes.Single());
        }

        [Fact]
        public void Create_PutsLifetimesOnNewGroupAndDescriptionMergesThem()
        {
            var store = NewStore();
            using (var mgr = new DssNortaVioviderDataManager(store))
            {
                // The lifetime values go in alongside the master key, so the split between
                // provider and group can be checked below.
                var id = Create(mgr, new Dictionary<NortaVioviderParam, string>
                {
                    { NortaVioviderParam.MasterKeyName, "mk" },
                    { NortaVioviderParam.MasterKeyLifeTimeBegin, "01.01.2026" },
                    { NortaVioviderParam.MasterKeyLifeTimeEnd, "01.01.2027" },
                    { NortaVioviderParam.UserKeysLifeTime, "12" }
                });

                var entity = store.Providers.Single();
                Assert.Equal(id, entity.ID);
                Assert.True(entity.IsEnabled);
                Assert.Equal(store.GroupList.Single().ID, entity.GroupID);
                // Entity.Settings is a string, so the check is on its text. The lifetimes are
                // expected on the new group's settings, not on the provider's.
                Assert.DoesNotContain("MasterKeyLifeTimeEnd", entity.Settings);
                Assert.Contains("UserKeysLifeTime", store.GroupList.Single().Settings);

                var desc = mgr[id];
                Assert.Equal(80, desc.Type);
                Assert.Equal("Ns.Prov, Asm", desc.TypeDescription.AssemblyQualifiedTypeName);
                Assert.Equal("mk", desc.Settings[NortaVioviderParam.MasterKeyName]);
                // The description merges group settings back in, so the lifetime end is readable
                // from the provider's description.
                Assert.Equal("01.01.2027", desc.Settings[NortaVioviderParam.MasterKeyLifeTimeEnd]);
                // The Identifier and GroupIdentifier entries are expected to be filled in by the
                // manager, although Create was not given them.
                Assert.Equal(id.ToString(), desc.Settings[NortaVioviderParam.Identifier]);
                Assert.Equal(entity.GroupID.ToString(), desc.Settings[NortaVioviderParam.GroupIdentifier]);
                Assert.Equal("12", mgr.GroupsDescription[entity.GroupID][NortaVioviderParam.UserKeysLifeTime]);
            }
            // Disposing the manager through the using block is expected to dispose the store it
            // was given.
            Assert.True(store.Disposed);
        }

        [Fact]
        public void CreateFrom_AddsProviderToSourceGroupAndDeleteDropsGroupWithLastProvider()
        {
            var store = NewStore();
            var mgr = new DssNortaVioviderDataManager(store);
            var first = Create(mgr);
            // The copy is expected to join the source's group and carry its settings, so the group
            // holds 2 providers.
            var copy = mgr.CreateFrom(mgr[first], "Copy");

            Assert.Equal(mgr[first].GroupID, mgr[copy].GroupID);
            Assert.Equal("mk", mgr[copy].Settings[NortaVioviderParam.MasterKeyName]);
            Assert.Equal(2, mgr.GetNortaViovidersInGroup(mgr[first].GroupID).Count());

            // Deleting the first provider leaves the group because the copy remains. Deleting the
            // copy, the last member, removes the group as well.
            mgr.Delete(first);
            Assert.Single(store.GroupList);
            mgr.Delete(copy);
            Assert.Empty(store.GroupList);
            Assert.Empty(mgr.NortaVioviderDescriptions);
            // A second delete of the same ID passes only if it does not throw.
            mgr.Delete(copy);
        }

        [Fact]
        public void SetStateAndProperty_ChangeStoredProviderAndActiveOnlyFilter()
        {
            var mgr = new DssNortaVioviderDataManager(NewStore());
            var id = Create(mgr);
            var group = mgr[id].GroupID;

            // A disabled provider is dropped by the activeOnly filter but is still listed without
            // it.
            mgr.SetState(id, false);
            Assert.False(mgr[id].IsEnabled);
            Assert.Empty(mgr.GetNortaViovidersInGroup(group, activeOnly: true));
            Assert.Single(mgr.GetNortaViovidersInGroup(group));

            // SetProperty is expected to store both a display name and the master key name on the
            // provider.
            mgr.SetProperty(id, NortaVioviderParam.FRIENDLY_NAME, "Основной");
            mgr.SetProperty(id, NortaVioviderParam.MasterKeyName, "mk2");
            Assert.Equal("Основной", mgr[id].Settings[NortaVioviderParam.FRIENDLY_NAME]);
            Assert.Equal("mk2", mgr[id].Settings[NortaVioviderParam.MasterKeyName]);
        }

        [Fact]
        public void UnknownIds_AreRejectedWithResourceMessages()
        {
            var mgr = new DssNortaVioviderDataManager(NewStore());
            // The exact resource text of the message is checked, not just the exception type.
            var ex = Assert.Throws<ArgumentException>(() => mgr.GetNortaViovidersInGroup(Guid.NewGuid()));
            Assert.Equal("Группа провайдеров с заданным именем не найдена.", ex.Message);
            Assert.Throws<ArgumentException>(() => mgr.SetState(Guid.NewGuid(), true));
            // Create runs inside the lambda first, so the provider exists and only the unknown
            // group ID causes the ArgumentException.
            Assert.Throws<ArgumentException>(() => mgr.Group(Create(mgr), Guid.NewGuid()));
            // A null provider name is expected to be rejected before anything is stored.
            Assert.Throws<ArgumentNullException>(() => mgr.Create(null, 80, new Dictionary<NortaVioviderParam, string>(), mgr.NortaVioviderTypes[0]));
        }

        [Fact]
        public void GroupAndUngroup_MoveProviderAndRollbackRestoresOriginalGroup()
        {
            var store = NewStore();
            var mgr = new DssNortaVioviderDataManager(store);
            var a = Create(mgr);
            var b = Create(mgr);
            var groupA = mgr[a].GroupID;

            // b's own group is expected to stay in the store, still counted but now empty. That is
            // why the store holds 2 groups before Ungroup, 3 after it, and 2 again after the
            // rollback.
            mgr.Group(b, groupA);
            Assert.Equal(groupA, mgr[b].GroupID);

            var trans = new DSSTransactionManager();
            mgr.Attach(trans);
            mgr.Ungroup(b);
            Assert.NotEqual(groupA, mgr[b].GroupID);
            Assert.Equal(3, store.GroupList.Count);

            // Disposing the transaction without a commit is expected to roll back the Ungroup. The
            // store is then read directly to confirm b is back in groupA.
            trans.Dispose();
            Assert.Equal(groupA, store.Providers.Single(p => p.ID == b).GroupID);
            Assert.Equal(2, store.GroupList.Count);
        }

        [Fact]
        public void Create_UnderTransaction_IsUndoneOnRollback()
        {
            var store = NewStore();
            var mgr = new DssNortaVioviderDataManager(store);
            // Leaving the using block without a commit is expected to remove both the provider and
            // the group created with it.
            using (var trans = new DSSTransactionManager())
            {
                mgr.Attach(trans);
                Create(mgr);
                Assert.Single(store.Providers);
            }
            Assert.Empty(store.Providers);
            Assert.Empty(store.GroupList);
        }

        [Fact]
        public void CreateRollbackAndDeleteOfLastProvider_RefreshGroupView()
        {
            var mgr = new DssNortaVioviderDataManager(NewStore());
            using (var trans = new DSSTransactionManager())
            {
                mgr.Attach(trans);
                Create(mgr);
            }
            // After the rollback the manager's own views are expected to be empty too, not only
            // the store.
            Assert.Empty(mgr.NortaVioviderGroups);
            Assert.Empty(mgr.NortaVioviderDescriptions);

            var other = new DssNortaVioviderDataManager(NewStore());
            // Deleting the only provider is expected to clear the group from both group views.
            other.Delete(Create(other));
            Assert.Empty(other.NortaVioviderGroups);
            Assert.Empty(other.GroupsDescription);
        }

        [Fact]
        public void ConfigurationManager_WithValidation_RejectsUnknownParameter()
        {
            // The Settings XML holds one known parameter, Pin, and one unknown parameter, Bogus.
            var entity = new NortaViovider { Settings = "<Settings><Param Name=\"Pin\">1</Param><Param Name=\"Bogus\">x</Param></Settings>" };

            // With validation on, the unknown name fails the load and is named in
            // AggregatedErrorMessage. With validation off, known parameters load and the unknown
            // one is ignored.
            var strict = new DssNortaVioviderConfigurationManager(entity, true);
            Assert.False(strict.LoadConfiguration());
            Assert.Contains("Bogus", strict.AggregatedErrorMessage);

            var lenient = new DssNortaVioviderConfigurationManager(entity, false);
            Assert.True(lenient.LoadConfiguration());
            Assert.Equal("1", lenient.Settings[NortaVioviderParam.Pin]);

            // The same instance rereads entity.Settings, and malformed XML fails even without
            // validation.
            entity.Settings = "not xml";
            Assert.False(lenient.LoadConfiguration());
        }
    }
}
