/*
 * Builds three providers in a MemoryStore through DssNortaVioviderDataManager. Providers a and b
 * share one group on type 1, which is TestProvider from this assembly, while c sits alone in its
 * own group on type 2. Each test then creates a DssNortaVioviderManager over that store and checks
 * provider objects, group rules, setters and export. xUnit creates a new instance per test, so
 * each test starts from these three providers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using NortaVio.DSS.Common.Cryptography.Entities;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Managers;
using Xunit;

namespace NortaVio.DSS.Common.Cryptography.Tests
{
    public class DssNortaVioviderManagerTests
    {
        private readonly MemoryStore store = new MemoryStore();
        private readonly Guid a, b, c;

        /// <summary>
        /// The resolver returns this test assembly for its own name and null for any other name, so
        /// type 2's "Other" assembly cannot be resolved.
        /// </summary>
        private DssNortaVioviderManager NewManager() => new DssNortaVioviderManager(store, null,
            name => name.Name == typeof(TestProvider).Assembly.GetName().Name ? typeof(TestProvider).Assembly : null);

        public DssNortaVioviderManagerTests()
        {
            store.Types.Add(new NortaVioviderType { ID = 1, TypeName = typeof(TestProvider).FullName, AssemblyName = typeof(TestProvider).Assembly.GetName().Name });
            store.Types.Add(new NortaVioviderType { ID = 2, TypeName = "Other", AssemblyName = "Other" });
            var data = new DssNortaVioviderDataManager(store);
            var settings = new Dictionary<NortaVioviderParam, string> { { NortaVioviderParam.MasterKeyName, "cont" } };
            a = data.Create("CSP", 80, settings, data.NortaVioviderTypes[0]);
            // b is a copy of a and joins a's group.
            b = data.CreateFrom(data[a], "CSP");
            // c uses the second type and type 75 and gets its own group.
            c = data.Create("CSP", 75, settings, data.NortaVioviderTypes[1]);
        }

        [Fact]
        public void InitializeNortaVioviders_BuildsObjectsOfEnabledProviders()
        {
            var mgr = NewManager();
            // b is disabled without forcing. Asking for an object before InitializeNortaVioviders
            // is expected to throw InvalidOperationException.
            mgr.DisableProvider(b, false);
            Assert.Throws<InvalidOperationException>(() => mgr.GetProviderObject(a));

            // Initialization is expected to return false. Afterwards a's object is a TestProvider
            // with a's ID and the MasterKeyName "cont" as its container. The disabled b and the
            // unresolvable c have no object and give ArgumentException.
            Assert.False(mgr.InitializeNortaVioviders(initParallel: true));
            var provider = mgr.GetProviderObject(a);
            Assert.IsType<TestProvider>(provider);
            Assert.Equal(a, provider.ID);
            Assert.Equal("cont", provider.ContainerName);
            Assert.Throws<ArgumentException>(() => mgr.GetProviderObject(b));
            Assert.Throws<ArgumentException>(() => mgr.GetProviderObject(c));
        }

        [Fact]
        public void TestProvider_ReportsFailureInsteadOfThrowing()
        {
            var mgr = NewManager();
            // Each failure is expected to come back as false with the error in the out parameter.
            // That holds for a failed test of a's provider, for c's type that cannot be found, and
            // for an unknown ID, which gives an ArgumentException.
            Assert.False(mgr.TestProvider(a, out var acquireError));
            Assert.NotNull(acquireError);
            Assert.False(mgr.TestProvider(c, out var typeError));
            Assert.Equal("Тип указанный в настройке криптопровайдера не найден.", typeError.Message);
            Assert.False(mgr.TestProvider(Guid.NewGuid(), out var idError));
            Assert.IsType<ArgumentException>(idError);
        }

        [Fact]
        public void DisableAndRemove_KeepLastProviderOfGroupUnlessForced()
        {
            var mgr = NewManager();
            // With a disabled, disabling b would leave the group with no enabled provider, so it
            // is expected to throw until a is enabled again.
            mgr.DisableProvider(a, false);
            Assert.Throws<InvalidOperationException>(() => mgr.DisableProvider(b, false));
            mgr.EnableProvider(a);

            // Removing a works. Removing b unforced is refused because b is the last provider of
            // its group. Forced removal deletes b and its group, leaving only c and 1 group.
            mgr.RemoveProvider(a, false);
            Assert.Throws<InvalidOperationException>(() => mgr.RemoveProvider(b, false));
            mgr.RemoveProvider(b, true);
            Assert.Equal(new[] { c }, mgr.NortaVioviderDescriptions.Select(d => d.ID));
            Assert.Single(store.GroupList);
        }

        [Fact]
        public void GroupAndUngroup_FollowGroupRules()
        {
            var mgr = NewManager();
            // c's group belongs to a provider of another type, and a is not allowed to join it. c
            // cannot be ungrouped because it is already alone in its group.
            Assert.Throws<InvalidOperationException>(() => mgr.GroupProvider(a, mgr[c].GroupID));
            Assert.Throws<InvalidOperationException>(() => mgr.UngroupProvider(c));

            // Once ungrouped, b gets its own group and can rejoin a's, while c still cannot join
            // a's group.
            mgr.UngroupProvider(b);
            Assert.NotEqual(mgr[a].GroupID, mgr[b].GroupID);
            Assert.Throws<InvalidOperationException>(() => mgr.GroupProvider(c, mgr[a].GroupID));
            mgr.GroupProvider(b, mgr[a].GroupID);
            Assert.Equal(mgr[a].GroupID, mgr[b].GroupID);
        }

        [Fact]
        public void SettersAndExport_WorkOnStoredDescription()
        {
            var mgr = NewManager();
            // The setters are expected to store text values: order 2 becomes "2", and
            // SetNotExportable writes "False". After that, ExportProvider is expected to throw
            // NotSupportedException, and an unknown ID is rejected with ArgumentException.
            mgr.SetDescription(a, "Основной");
            mgr.SetOrder(a, 2);
            mgr.SetMasterKeyName(a, "cont2");
            mgr.SetNotExportable(a);
            var settings = mgr[a].Settings;
            Assert.Equal("Основной", settings[NortaVioviderParam.DESCRIPTION]);
            Assert.Equal("2", settings[NortaVioviderParam.ORDER]);
            Assert.Equal("cont2", settings[NortaVioviderParam.MasterKeyName]);
            Assert.Equal("False", settings[NortaVioviderParam.Exportable]);
            Assert.Throws<NotSupportedException>(() => mgr.ExportProvider(a, new SecureString()));
            Assert.Throws<ArgumentException>(() => mgr.SetOrder(Guid.NewGuid(), 1));
        }
    }
}
