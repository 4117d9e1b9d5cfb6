/*
 * Writes the install's exe.config into the shared HM install folder, runs
 * MonitoringToolAppConfigManager.Initialize on it, and checks the mode, mode-config path, licences
 * and install date it reads back. On a first run with an empty licence list the manager falls back
 * to a default serial and saves an install date into the file. A second run reads a rewritten file
 * that carries that saved date. An unknown mode, or a licence list that is not JSON, makes
 * Initialize throw.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using Xunit;

namespace NortaVio.DSS.MonitoringTool.Tests
{
    /// <summary>
    /// The collection shares one HmInstall with the check classes, and xUnit runs the tests of one
    /// collection one at a time, so two tests never write this config at once.
    /// </summary>
    [Collection("HM install")]
    public class AppConfigTests
    {
        private readonly HmInstall install;

        public AppConfigTests(HmInstall install)
        {
            this.install = install;
        }

        /// <summary>
        /// The licence string goes into the XML attribute as given, so callers must pass quotes
        /// already written as &amp;quot;, while the install date is escaped here. A null
        /// installDate writes no InstallDate key, which is the first-run case.
        /// </summary>
        private string WriteAppConfig(string mode, string licence, string installDate = null)
        {
            var path = Path.Combine(install.Folder, "NortaVio.DSS.MonitoringTool.exe.config");
            File.WriteAllText(path,
                "<configuration><appSettings>" +
                $"<add key=\"MonitoringMode\" value=\"{mode}\" />" +
                "<add key=\"DefaultModeConfigFileName\" value=\"DefaultModeConfig.xml\" />" +
                "<add key=\"MinModeConfigFileName\" value=\"MinModeConfig.xml\" />" +
                $"<add key=\"Licence\" value=\"{licence}\" />" +
                (installDate == null ? "" : $"<add key=\"InstallDate\" value=\"{SecurityElement.Escape(installDate)}\" />") +
                "</appSettings></configuration>");
            return path;
        }

        /// <summary>
        /// Opens the file on disk anew rather than the process's own cached configuration, so it
        /// sees what Initialize saved; it gives null when the key is absent.
        /// </summary>
        private static string Setting(string path, string key) => ConfigurationManager.OpenMappedExeConfiguration(
            new ExeConfigurationFileMap { ExeConfigFilename = path }, ConfigurationUserLevel.None).AppSettings.Settings[key]?.Value;

        [Fact]
        public void FirstRunTakesTheDefaultLicenceAndStampsTheInstallDate()
        {
            var path = WriteAppConfig("Min", "[]");
            var manager = new MonitoringToolAppConfigManager();

            manager.Initialize();

            Assert.Equal(MonitoringMode.Min, manager.ConfigMonitoringMode);
            Assert.Equal(Path.Combine(install.Folder, "MinModeConfig.xml"), manager.ModeConfigFilePath);
            Assert.Equal(new[] { "HM100-X0030-00TET-GW1DE-Z81KN" }, manager.ConfigLicences.Keys);
            Assert.False(string.IsNullOrEmpty(Setting(path, "InstallDate")));
            Assert.Equal(manager.EncodedInstallDateTime, Setting(path, "InstallDate"));
            // The serial's checksum does not verify in this code, so no test type is licensed.
            Assert.Equal(LicenceTestType.None, manager.Licence);
        }

        [Fact]
        public void ConfiguredLicencesAreReadAgainstTheSavedInstallDate()
        {
            WriteAppConfig("Min", "[]");
            var first = new MonitoringToolAppConfigManager();
            first.Initialize();
            // Reuses the date the first manager stamped, so the second manager reads the licences
            // against a saved date rather than stamping a new one.
            WriteAppConfig("Default", "[&quot;HM100-AAAAA-BBBBB-CCCCC-DDDDD&quot;,&quot;HM100-EEEEE-FFFFF-GGGGG-HHHHH&quot;]", first.EncodedInstallDateTime);
            var manager = new MonitoringToolAppConfigManager();

            manager.Initialize();

            Assert.Equal(Path.Combine(install.Folder, "DefaultModeConfig.xml"), manager.ModeConfigFilePath);
            Assert.Equal(new[] { "HM100-AAAAA-BBBBB-CCCCC-DDDDD", "HM100-EEEEE-FFFFF-GGGGG-HHHHH" }, manager.ConfigLicences.Keys);
            Assert.Equal(LicenceTestType.None, manager.Licence);
        }

        [Fact]
        public void UnknownModeOrBrokenLicenceListIsRefused()
        {
            WriteAppConfig("Full", "[]");
            Assert.Contains("не поддерживается", Assert.ThrowsAny<Exception>(() => new MonitoringToolAppConfigManager().Initialize()).Message);

            WriteAppConfig("Min", "not json");
            Assert.Contains("лицензии", Assert.ThrowsAny<Exception>(() => new MonitoringToolAppConfigManager().Initialize()).Message);
        }
    }
}
