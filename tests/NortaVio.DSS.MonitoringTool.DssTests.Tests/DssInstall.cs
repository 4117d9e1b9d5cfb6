using System;
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using Xunit;

namespace NortaVio.DSS.MonitoringTool.DssTests.Tests
{
    /// <summary>
    /// A Health Monitor install in a temp folder (the exe, the DSS checks in Tests/), registered where MsiManager
    /// reads it (Mono's file-backed registry in the same folder), and signature-server instances in the registry
    /// whose connection strings name stand-in database files there.
    /// </summary>
    public class DssInstall : IDisposable
    {
        private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        private const string DssKey = @"SOFTWARE\Wow6432Node\NortaVio\DSS";
        private readonly string key = Uninstall + Guid.NewGuid().ToString("B");

        public string Root { get; } = Path.Combine(Path.GetTempPath(), "dss-checks-" + Guid.NewGuid().ToString("N"));

        public DssInstall()
        {
            var hm = Path.Combine(Root, "HealthMonitor");
            Directory.CreateDirectory(Path.Combine(hm, "Tests"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(bin, "NortaVio.DSS.MonitoringTool.exe"), Path.Combine(hm, "NortaVio.DSS.MonitoringTool.exe"));
            File.Copy(Path.Combine(bin, "NortaVio.DSS.MonitoringTool.DssTests.dll"), Path.Combine(hm, "Tests", "NortaVio.DSS.MonitoringTool.DssTests.dll"));
            using (var product = Registry.LocalMachine.CreateSubKey(key))
            {
                product.SetValue("DisplayName", "HealthMonitor");
                product.SetValue("InstallLocation", Root);
                product.SetValue("DisplayVersion", "1.17.0.91");
            }
        }

        /// <summary>Registers an instance of the given server part whose database is a stand-in file holding <paramref name="tables"/>.</summary>
        public string AddInstance(DssApplicationType type, string displayName, object tables)
        {
            var file = Path.Combine(Root, displayName + ".json");
            File.WriteAllText(file, JsonConvert.SerializeObject(tables));
            Registry.LocalMachine.CreateSubKey(DssKey + "\\" + type).Dispose();
            var cs = $"Data Source=127.0.0.1;Initial Catalog={displayName};AttachDbFilename={file};Integrated Security=True;Connect Timeout=1";
            DatabaseRegistryManager.AddInstance("1/" + displayName, cs, displayName, type);
            return cs;
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(key, false);
            Registry.LocalMachine.DeleteSubKeyTree(DssKey, false);
            Directory.Delete(Root, true);
        }
    }

    [CollectionDefinition("DSS install")]
    public class DssInstallCollection : ICollectionFixture<DssInstall>
    {
    }
}
