using System;
using System.IO;
using System.Runtime.Serialization;
using NortaVio.DSS.Common.Utils.Configuration;
using Xunit;

namespace NortaVio.DSS.Common.Tests
{
    public class ConfigurationManagerTests : IDisposable
    {
        [DataContract(Namespace = "urn:test")]
        public class Doc : IConfigurationObject
        {
            [DataMember] public int Delta { get; set; }
            public void Validate(bool validateExisting) { if (Delta < 0) throw new InvalidDataException("Delta"); }
            public void SetDefaultValues() { Delta = 5; }
        }

        private class Manager : InstanceConfigurationManager<Doc>
        {
            private readonly string file; private readonly int version;
            public Manager(string file, int version) : base(false) { this.file = file; this.version = version; }
            protected override int CurrentVersion => version;
            protected override IConfigurationProvider GetConfigurationProvider() => new FileConfigurationProvider(file);
            public int Delta { get => ConfigurationData.Delta; set => ConfigurationData.Delta = value; }
        }

        private readonly string dir = Path.Combine(Path.GetTempPath(), "cfgtest-" + Guid.NewGuid().ToString("N"));

        public void Dispose() { if (Directory.Exists(dir)) Directory.Delete(dir, true); }

        [Fact]
        public void SavesLoadsAndRefusesAnOtherVersionUntilUpdated()
        {
            string file = Path.Combine(dir, "cfg.xml");
            var mgr = new Manager(file, 1);
            Assert.True(mgr.LoadConfiguration());
            Assert.Equal(5, mgr.Delta);
            mgr.Delta = 7;
            Assert.True(mgr.SaveConfiguration());

            var same = new Manager(file, 1);
            Assert.True(same.LoadConfiguration());
            Assert.Equal(7, same.Delta);

            var newer = new Manager(file, 2);
            Assert.False(newer.LoadConfiguration());
            var error = Assert.IsType<ConfigurationManagerException>(Assert.Single(newer.Errors));
            Assert.IsType<InvalidOperationException>(error.InnerException);
            Assert.True(newer.UpdateConfiguration());
            Assert.Equal(7, newer.Delta);
            Assert.Equal(2, newer.GetCurrentVersion());
            Assert.True(new Manager(file, 2).LoadConfiguration());

            newer.Delta = -1;
            Assert.False(newer.SaveConfiguration());
            Assert.Contains("Delta", newer.AggregatedErrorMessage);
        }
    }
}
