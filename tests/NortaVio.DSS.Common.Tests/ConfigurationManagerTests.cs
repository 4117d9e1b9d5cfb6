/*
 * Exercises file-backed configuration managers in a fresh temp folder per test. The converter
 * configuration is saved, reloaded, refused when its Version is old, and then updated. The
 * converter plugin manager is checked for detecting content without an extension and for reporting
 * only its own call's errors. Several instances are kept in one file, found by id, display name or
 * default. Each test object gets its own GUID-named folder, which Dispose removes, and the
 * constructor calls TestRegistry.Use before any manager is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using NortaVio.DSS.Common.Plugins;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Converters;
using Xunit;

namespace NortaVio.DSS.Common.Tests
{
    public class ConfigurationManagerTests : IDisposable
    {
        /// <summary>
        /// Nothing in this class creates the folder, so Dispose deletes it only if it exists; a
        /// test that never saves leaves nothing behind.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cfgtest-" + Guid.NewGuid().ToString("N"));

        public ConfigurationManagerTests()
        {
            // xUnit builds a new instance of this class for each test, so this runs before every
            // test.
            TestRegistry.Use();
        }

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>
        /// Exposes the base's ConfigurationData document types, so a test can put data into one
        /// instance and read it back through another manager.
        /// </summary>
        private class InstanceManager : MultiInstanceFileConfigurationManager<ConverterConfiguration>
        {
            public InstanceManager(string file) : base(file) { }
            public List<DssDocumentType> Types => ConfigurationData.DssDocumentTypes;
        }

        [Fact]
        public void SavesLoadsAndRefusesAnOldVersionUntilUpdated()
        {
            string file = Path.Combine(dir, "converters.xml");
            var manager = new ConverterConfigurationManager(new FileConfigurationProvider(file), true);
            // The folder is new, so the file does not exist yet; loading still succeeds, with no
            // document types.
            Assert.True(manager.LoadConfiguration());
            Assert.Empty(manager.DocumentTypes);
            manager.DocumentTypes.Add(new DssDocumentType { Extension = "pdf", Converters = new List<DssConverter> { new DssConverter { ClassName = "C", AssemblyName = "a.dll", Priority = 1 } } });
            Assert.True(manager.SaveConfiguration());

            // A second manager over the same file shows that the saved data is read from disk, not
            // from the first manager's memory.
            var reloaded = new ConverterConfigurationManager(new FileConfigurationProvider(file), true);
            Assert.True(reloaded.LoadConfiguration());
            Assert.Equal("a.dll", Assert.Single(Assert.Single(reloaded.DocumentTypes).Converters).AssemblyName);

            var doc = XDocument.Load(file);
            // Setting the root's Version to 0 makes the file an old version. Loading then returns
            // false and records a ConfigurationManagerException wrapping an
            // InvalidOperationException in Errors, while the plugin manager's constructor throws
            // it.
            doc.Root.SetAttributeValue("Version", 0);
            doc.Save(file);
            Assert.False(reloaded.LoadConfiguration());
            var error = Assert.IsType<ConfigurationManagerException>(Assert.Single(reloaded.Errors));
            Assert.IsType<InvalidOperationException>(error.InnerException);
            Assert.Throws<ConfigurationManagerException>(() => new ConverterPluginManager(MsiManager.ProductType.SignServer, new FileConfigurationProvider(file), null));

            // After the update the file carries Version "1", and a fresh plugin manager reads the
            // pdf type again.
            Assert.True(reloaded.UpdateConfiguration());
            Assert.Equal("1", (string)XDocument.Load(file).Root.Attribute("Version"));
            Assert.Equal("pdf", Assert.Single(new ConverterPluginManager(MsiManager.ProductType.SignServer, new FileConfigurationProvider(file), null).DocumentTypes).Extension);
        }

        [Fact]
        public void TiffContentIsDetectedWithoutAnExtension()
        {
            // The configuration file does not exist here; the extension is found from the content
            // bytes alone.
            var manager = new ConverterPluginManager(MsiManager.ProductType.SignServer, new FileConfigurationProvider(Path.Combine(dir, "converters.xml")), null);
            Assert.True(manager.TryDetectFileType(new byte[] { 0x49, 0x20, 0x49, 0x2A }, out string extension));
            Assert.Equal("tiff", extension);
        }

        /// <summary>
        /// Reports failure through args.ConverterException and returns null instead of throwing; it
        /// is public so the plugin manager can create it from its type name and assembly path.
        /// </summary>
        public class RefusingConverter : IDSSDocumentConverter
        {
            public byte[] Convert(byte[] documentContent, ref DssConvertArgs args)
            {
                args.ConverterException = new FormatException("Не тот формат");
                return null;
            }

            public Stream Convert(Stream documentContent, ref DssConvertArgs args) => throw new NotSupportedException();
        }

        [Fact]
        public void AFailedConversionCarriesOnlyTheErrorsOfItsOwnCall()
        {
            var manager = new ConverterPluginManager(MsiManager.ProductType.SignServer, new FileConfigurationProvider(Path.Combine(dir, "converters.xml")), null);
            manager.RegisterPlugin("txt", typeof(RefusingConverter).FullName, typeof(RefusingConverter).Assembly.Location, 1, null);
            // An error another call has left in the manager's shared list.
            manager.ErrorMessages.Add(new InvalidOperationException("Произошла ошибка при загрузке плагина"));

            // The stale error added above must not appear: the thrown exception holds exactly one
            // inner exception, the FormatException of this call.
            var error = Assert.Throws<DssDocumentConverterDocumentFormatException>(() => manager.Convert(new byte[] { 1 }, "txt"));
            Assert.IsType<FormatException>(Assert.Single(error.InnerExceptions));
        }

        [Fact]
        public void InstancesOfOneFileAreKeptApartAndFoundByDisplayName()
        {
            string file = Path.Combine(dir, "instances.xml");
            // Two managers share one file under different site ids and application names; the
            // second sees none of the first's types.
            var first = new InstanceManager(file);
            first.Init("1", "App");
            first.Types.Add(new DssDocumentType { Extension = "xml", Converters = new List<DssConverter>() });
            Assert.True(first.SaveConfiguration());
            var second = new InstanceManager(file);
            second.Init("2", "Other");
            Assert.Empty(second.Types);
            Assert.True(second.SaveConfiguration());

            var byName = new InstanceManager(file);
            // The one-argument Init takes "site/application", here "1/App", and finds the first
            // instance's data.
            byName.Init("1/App");
            Assert.Equal("xml", Assert.Single(byName.Types).Extension);
            var byDefault = new InstanceManager(file);
            // An empty id binds the default instance, which here is the first one saved, with
            // SiteId "1".
            byDefault.Init(string.Empty);
            Assert.Equal("1", byDefault.SiteId);

            // After MakeDefault the same empty id binds the second instance; once the first is
            // removed, asking for "1/App" throws.
            second.MakeDefault();
            byDefault.Init(string.Empty);
            Assert.Equal("Other", byDefault.ApplicationName);
            first.RemoveInstance();
            Assert.Throws<ConfigurationManagerException>(() => new InstanceManager(file).Init("1/App"));
        }
    }
}
