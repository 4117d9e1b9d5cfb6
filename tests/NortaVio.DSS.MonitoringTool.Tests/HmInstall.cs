/*
 * Builds a throwaway Health Monitor install that is shared by the test classes in the "HM install"
 * collection. It is a temp folder holding a copy of the assembly, plus an Uninstall registry entry
 * that points at it. The install is created once and removed in Dispose.
 */
using System;
using System.IO;
using Microsoft.Win32;
using NortaVio.DSS.MonitoringTool.Tester;
using Xunit;

namespace NortaVio.DSS.MonitoringTool.Tests
{
    /// <summary>
    /// A Health Monitor install in a temp folder, registered (Mono's file-backed registry in the same
    /// folder) where MsiManager reads it: InstallLocation\HealthMonitor holds the exe.
    /// </summary>
    public class HmInstall : IDisposable
    {
        private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        /// <summary>
        /// A fresh braced GUID for each fixture keeps this entry apart from any other product under
        /// Uninstall.
        /// </summary>
        private readonly string key = Uninstall + Guid.NewGuid().ToString("B");

        public string Root { get; } = Path.Combine(Path.GetTempPath(), "hm-tests-" + Guid.NewGuid().ToString("N"));

        public string Folder => Path.Combine(Root, "HealthMonitor");

        public HmInstall()
        {
            Directory.CreateDirectory(Folder);
            // This is set before the first Registry call, so that Mono keeps the registry in files
            // under Root.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            var exe = typeof(TestEngine).Assembly.Location;
            File.Copy(exe, Path.Combine(Folder, Path.GetFileName(exe)));
            using (var product = Registry.LocalMachine.CreateSubKey(key))
            {
                product.SetValue("DisplayName", "HealthMonitor");
                // InstallLocation is Root, not Folder, because the exe sits in the HealthMonitor
                // subfolder beneath it.
                product.SetValue("InstallLocation", Root);
                product.SetValue("DisplayVersion", "1.17.0.91");
            }
        }

        public void Dispose()
        {
            // false means no exception if the key is already gone.
            Registry.LocalMachine.DeleteSubKeyTree(key, false);
            Directory.Delete(Root, true);
        }
    }

    [CollectionDefinition("HM install")]
    public class HmInstallCollection : ICollectionFixture<HmInstall>
    {
    }
}
