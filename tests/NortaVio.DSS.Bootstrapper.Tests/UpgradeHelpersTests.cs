/*
 * Calls Process on each upgrade-step view item directly and checks its Result and ErrorMessage,
 * working on a temporary install folder with HealthMonitor and HealthMonitor/Tests under it. Every
 * failing case is expected to come back as Result false with a message instead of a thrown
 * exception. The migration tests write a shell script and mark it executable with chmod, so they
 * need a Unix-like system.
 */
using System;
using System.Diagnostics;
using System.IO;
using NortaVio.DSS.Bootstrapper.Common;
using NortaVio.DSS.Bootstrapper.HmWixBA.Process;
using Xunit;

namespace NortaVio.DSS.Bootstrapper.Tests
{
    /// <summary>
    /// The upgrade steps of CheckBeforeUpgradePage and HmUpgradeInstancePage, run as the page runs them
    /// (ProcessInstanceViewItem.Process) on a temporary install folder.
    /// </summary>
    public class UpgradeHelpersTests : IDisposable
    {
        private readonly string installLocation = Path.Combine(Path.GetTempPath(), "hm-install-" + Guid.NewGuid().ToString("N"));
        private readonly string hmDir;

        public UpgradeHelpersTests()
        {
            // Set here rather than in a field initializer, because a C# field initializer cannot
            // read another instance field such as installLocation.
            hmDir = Path.Combine(installLocation, "HealthMonitor");
            Directory.CreateDirectory(Path.Combine(hmDir, "Tests"));
        }

        public void Dispose()
        {
            Directory.Delete(installLocation, true);
        }

        [Fact]
        public void BackupConfigFiles_CopiesModeConfigsToOld_AndFailsWhenCopiesExist()
        {
            File.WriteAllText(Path.Combine(hmDir, "DefaultModeConfig.xml"), "<default/>");
            File.WriteAllText(Path.Combine(hmDir, "MinModeConfig.xml"), "<min/>");

            // This item gets the HealthMonitor folder with a trailing separator, while
            // BackupDssTestFilesViewItem below gets it without one.
            var item = new BackupConfigFilesViewItem(hmDir + Path.DirectorySeparatorChar, "configs");
            item.Process();

            Assert.True(item.Result);
            Assert.Equal("<default/>", File.ReadAllText(Path.Combine(hmDir, "DefaultModeConfig.xml.old")));
            Assert.Equal("<min/>", File.ReadAllText(Path.Combine(hmDir, "MinModeConfig.xml.old")));

            // The second run finds the .old copies from the first run. It is expected to fail
            // rather than overwrite them, with a message containing the checked fragment.
            var again = new BackupConfigFilesViewItem(hmDir + Path.DirectorySeparatorChar, "configs");
            again.Process();
            Assert.False(again.Result);
            Assert.Contains("резервировании конфигурации", again.ErrorMessage);
        }

        [Fact]
        public void BackupTests_CopiesTopLevelFilesToVersionFolder()
        {
            string testsDir = Path.Combine(hmDir, "Tests");
            File.WriteAllText(Path.Combine(testsDir, "Checks.dll"), "checks");
            // An earlier version folder with Old.dll already exists. Assert.Single below proves
            // that only top-level files of Tests are copied into the new version folder, not older
            // version folders.
            Directory.CreateDirectory(Path.Combine(testsDir, "1.0.1000.0"));
            File.WriteAllText(Path.Combine(testsDir, "1.0.1000.0", "Old.dll"), "old");

            var item = new BackupDssTestFilesViewItem("1.0.2000.0", hmDir, "tests");
            item.Process();

            Assert.True(item.Result);
            string versionDir = Path.Combine(testsDir, "1.0.2000.0");
            Assert.Equal("checks", File.ReadAllText(Path.Combine(versionDir, "Checks.dll")));
            Assert.Single(Directory.GetFileSystemEntries(versionDir));
        }

        [Fact]
        public void BackupTests_WithoutTestsFolder_Succeeds()
        {
            // Without a Tests folder there is nothing to back up, and the step is still expected
            // to succeed.
            Directory.Delete(Path.Combine(hmDir, "Tests"));
            var item = new BackupDssTestFilesViewItem("1.0.2000.0", hmDir, "tests");
            item.Process();
            Assert.True(item.Result);
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(3, false)]
        public void Migration_StartsMigratorFromHealthMonitorFolder_ExitCodeDecides(int exitCode, bool expected)
        {
            string marker = Path.Combine(installLocation, "migrated");
            string migrator = Path.Combine(hmDir, "NortaVio.DSS.MonitoringTool.Migrator.exe");
            // The migrator is a shell script under the .exe name. It writes a marker file and
            // exits with the given code. Exit code 0 is expected to give Result true and exit code
            // 3 to give false.
            File.WriteAllText(migrator, "#!/bin/sh\necho started > '" + marker + "'\nexit " + exitCode + "\n");
            // The script must be executable before the item starts it. WaitForExit makes sure
            // chmod has finished first.
            Process.Start("chmod", "+x '" + migrator + "'").WaitForExit();

            // The item gets only installLocation, so the marker proves it looked for the migrator
            // inside the HealthMonitor subfolder.
            var item = new ConfigurationMigrationViewItem("migration", installLocation);
            item.Process();

            Assert.True(File.Exists(marker));
            Assert.Equal(expected, item.Result);
        }

        [Fact]
        public void Migration_WithoutMigrator_FailsWithMessage()
        {
            // No migrator file exists here, so the item is expected to fail with a message about
            // the configuration update.
            var item = new ConfigurationMigrationViewItem("migration", installLocation);
            item.Process();
            Assert.False(item.Result);
            Assert.Contains("обновлении конфигурации", item.ErrorMessage);
        }

        [Fact]
        public void ServiceStep_WithEmptyName_BecomesFailedRow()
        {
            // An empty service name is expected to end as a failed row whose message names
            // ArgumentNullException, not as an escaping exception.
            var item = new CheckServiceIsRunningAndStopViewItem(string.Empty, "stop");
            item.Process();
            Assert.False(item.Result);
            Assert.Contains("ArgumentNullException", item.ErrorMessage);
        }
    }
}
