/*
 * Checks how the installer manager reads product details from the Windows uninstall registration.
 * Each test writes a randomly named key under the machine Uninstall key, builds a manager for a
 * product type and reads its install state, folder, version and date. TestRegistry, used as the
 * class fixture and touched in the constructor, points Mono at its own registry folder before the
 * first registry access. Dispose removes the test key after each test.
 */
using System;
using System.IO;
using Microsoft.Win32;
using NortaVio.DSS.Common.Utils;
using Xunit;

namespace NortaVio.DSS.Common.Tests
{
    public class MsiManagerTests : IDisposable, IClassFixture<TestRegistry>
    {
        private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        /// <summary>
        /// A fresh GUID for each test instance keeps this key apart from real registrations and
        /// from other tests.
        /// </summary>
        private readonly string productKey = Uninstall + "{" + Guid.NewGuid() + "}";

        public MsiManagerTests()
        {
            // Calling the empty static method makes TestRegistry's static constructor run before
            // any registry access.
            TestRegistry.Use();
        }

        public void Dispose()
        {
            // Passing false means no exception is thrown when the key was never created.
            Registry.LocalMachine.DeleteSubKeyTree(productKey, false);
        }

        private void Register(string name, string version)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(productKey))
            {
                key.SetValue("DisplayName", name);
                key.SetValue("InstallLocation", @"C:\Program Files\HM\");
                key.SetValue("DisplayVersion", version);
                key.SetValue("InstallDate", "20260101");
            }
        }

        [Fact]
        public void InstalledProductIsReadFromItsWindowsInstallerRegistration()
        {
            Register("HealthMonitor", "3.1.2045");
            var hm = new MsiManager(MsiManager.ProductType.HealthMonitor);
            Assert.True(hm.IsInstalled);
            Assert.Equal(@"C:\Program Files\HM\", hm.InstallDirectory);
            // DisplayVersion 3.1.2045 parses to a three-part Version.
            Assert.Equal(new Version(3, 1, 2045), hm.Version);
            Assert.Equal("20260101", hm.InstallDate);

            // No SQLServer registration is written, so the product is not installed and Version
            // and InstallDirectory are null.
            var absent = new MsiManager(MsiManager.ProductType.SQLServer);
            Assert.False(absent.IsInstalled);
            Assert.Null(absent.Version);
            Assert.Null(absent.InstallDirectory);
        }

        [Fact]
        public void UnreadableVersionIsReported()
        {
            Register("DSSMinimum", "not a version");
            // A DisplayVersion that is not a version string makes the Version getter throw
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new MsiManager(MsiManager.ProductType.DSSMinimum).Version);
        }
    }

    /// <summary>
    /// Mono keeps the registry in files: the tests use their own folder, removed after the registry tests.
    /// </summary>
    public sealed class TestRegistry : IDisposable
    {
        /// <summary>
        /// One fixed folder under the temp directory, the same for every test run.
        /// </summary>
        private static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "nortavio-dss-tests-registry");

        static TestRegistry()
        {
            // Only on Mono is MONO_REGISTRY_PATH set; otherwise the tests use the machine
            // registry.
            if (Type.GetType("Mono.Runtime") != null)
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path);
            }
        }

        public static void Use()
        {
        }

        public void Dispose()
        {
            // Deletes the whole folder recursively when the class fixture is disposed.
            if (Type.GetType("Mono.Runtime") != null && Directory.Exists(Path))
            {
                Directory.Delete(Path, true);
            }
        }
    }
}
