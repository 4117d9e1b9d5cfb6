/*
 * Runs NonVersionFileChecker against a fresh temporary folder that already holds a Tests
 * subfolder. Files count as modified when their last-write time is pushed an hour past their
 * creation time. Each test runs CheckFiles and compares ModifiedFiles with the paths it expects.
 * xUnit builds a new instance for every test, so every test gets its own folder, and Dispose
 * deletes that folder recursively.
 */
using System;
using System.IO;
using NortaVio.DSS.Bootstrapper.Common;
using Xunit;

namespace NortaVio.DSS.Bootstrapper.Tests
{
    /// <summary>
    /// The check HmUpgradePage runs on the HealthMonitor folder before an upgrade.
    /// </summary>
    public class NonVersionFileCheckerTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so no two test instances share a
        /// folder name.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "hm-files-" + Guid.NewGuid().ToString("N"));

        public NonVersionFileCheckerTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "Tests"));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Returns the full path so a test can compare it with ModifiedFiles. The name may include
        /// the Tests subfolder, which the constructor has already created.
        /// </summary>
        private string Write(string name, bool modified)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "x");
            if (modified)
            {
                // Written after it was installed (created).
                File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddHours(1));
            }

            return path;
        }

        [Fact]
        public void FindsModifiedUnversionedFiles_SkipsExcludedAndVersioned_AndDeletesThem()
        {
            // Expected outcome per file: DefaultModeConfig.xml is untouched and is not reported.
            // MinModeConfig.xml and Tests/tests.xml are modified and are reported, which shows the
            // scan also covers subfolders. The .exe.config is modified but excluded by name.
            // Versioned.dll is a modified copy of the checker's own assembly, and is expected to
            // be skipped because it carries a version.
            Write("DefaultModeConfig.xml", false);
            string modified = Write("MinModeConfig.xml", true);
            string nested = Write(Path.Combine("Tests", "tests.xml"), true);
            Write("NortaVio.DSS.MonitoringTool.exe.config", true);
            string versioned = Path.Combine(dir, "Versioned.dll");
            File.Copy(typeof(NonVersionFileChecker).Assembly.Location, versioned);
            File.SetLastWriteTimeUtc(versioned, DateTime.UtcNow.AddHours(1));

            var checker = new NonVersionFileChecker(dir);
            checker.ExcludedFiles = new string[] { "NortaVio.DSS.MonitoringTool.exe.config" };
            checker.CheckFiles();

            Assert.True(checker.IsModifiedFilesExist);
            // Arrays are compared in order, so the top-level file must come before the nested one.
            Assert.Equal(new[] { modified, nested }, checker.ModifiedFiles.ToArray());

            // Deletion is expected to report success, remove only the reported files and leave the
            // untouched one in place.
            Assert.True(checker.DeleteModifiedFiles());
            Assert.False(File.Exists(modified));
            Assert.True(File.Exists(Path.Combine(dir, "DefaultModeConfig.xml")));
        }

        [Fact]
        public void UntouchedOrMissingFolder_HasNoModifiedFiles()
        {
            Write("DefaultModeConfig.xml", false);
            var checker = new NonVersionFileChecker(dir);
            checker.CheckFiles();
            Assert.False(checker.IsModifiedFilesExist);

            // A folder that does not exist is expected to yield no modified files, not an
            // exception.
            var missing = new NonVersionFileChecker(Path.Combine(dir, "absent"));
            missing.CheckFiles();
            Assert.False(missing.IsModifiedFilesExist);
        }
    }
}
