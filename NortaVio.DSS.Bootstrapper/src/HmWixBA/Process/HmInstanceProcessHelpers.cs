/*
 * Step implementations behind the HealthMonitor pre- and post-upgrade items. Each class overrides
 * ProcessInstance and reports through IsSucceeded, ErrorMessage or AdditionalInfo. Two classes
 * copy configuration or test files into backups, and one runs the external migrator program and
 * waits for it. Two stop or start Windows services through ServiceController with a 45-second
 * wait. The constructors only store their arguments, except that the two service helpers reject a
 * null or empty name with ArgumentNullException.
 */
namespace NortaVio.DSS.Bootstrapper.HmWixBA.Process
{
    using System;
    using System.IO;
    using System.Linq;
    using System.ServiceProcess;
    using System.Text;

    using NortaVio.DSS.Bootstrapper.Common;

    internal class ConfigurationMigrationHelper : ProcessServiceInstanceHelperBase
    {
        private readonly string installLocation;

        /// <summary>
        /// Stores the install root; the migrator program is looked up under its HealthMonitor
        /// subfolder.
        /// </summary>
        public ConfigurationMigrationHelper(string instalLocation)
        {
            this.installLocation = instalLocation;
        }

        protected override void ProcessInstance()
        {
            try
            {
                var process = new System.Diagnostics.Process();
                // Example: an installLocation of C:\App yields C:\App\HealthMonitor/ followed by
                // the migrator file name.
                process.StartInfo.FileName = Path.Combine(
                    this.installLocation,
                    "HealthMonitor/",
                    "NortaVio.DSS.MonitoringTool.Migrator.exe");
                process.Start();
                // Waits with no time limit for the migrator to exit before reading its exit code.
                process.WaitForExit();
                this.IsSucceeded = process.ExitCode == 0;
                if (!this.IsSucceeded)
                {
                    // Process() counts a run without ErrorMessage as success.
                    this.ErrorMessage = string.Format("Утилита миграции конфигурации завершилась с кодом {0}", process.ExitCode);
                }
            }
            catch (Exception e)
            {
                // A missing migrator makes process.Start throw. The exception is caught here, and
                // its message becomes the step's error.
                this.ErrorMessage = string.Format(
                    "Произошла ошибка при обновлении конфигурации: {0}",
                    e.Message);
                this.IsSucceeded = false;
            }
        }
    }

    internal class ConfigurationBackUpHelper : ProcessServiceInstanceHelperBase
    {
        /// <summary>
        /// Must end with a directory separator, because file names are appended by plain
        /// concatenation. The caller passes a path ending in "HealthMonitor\".
        /// </summary>
        private readonly string installPath;

        public ConfigurationBackUpHelper(string installPath)
        {
            this.installPath = installPath;
        }

        protected override void ProcessInstance()
        {
            try
            {
                // Path.Combine with a single element returns that element, so each path is just
                // installPath plus the file name. File.Copy does not overwrite, so an existing
                // .old file makes it throw and the step fails. If the second copy fails, the first
                // backup remains.
                File.Copy(
                    Path.Combine(new[] { this.installPath + "DefaultModeConfig.xml" }),
                    Path.Combine(new[] { this.installPath + "DefaultModeConfig.xml.old" }));
                File.Copy(
                    Path.Combine(new[] { this.installPath + "MinModeConfig.xml" }),
                    Path.Combine(new[] { this.installPath + "MinModeConfig.xml.old" }));

                this.IsSucceeded = true;
            }
            catch (Exception e)
            {
                this.ErrorMessage = string.Format(
                    "Произошла ошибка при резервировании конфигурации: {0}",
                    e.Message);
                this.IsSucceeded = false;
            }
        }
    }

    internal class CheckServiceAndRun : ProcessServiceInstanceHelperBase
    {
        private readonly string serviceName;

        internal CheckServiceAndRun(string serviceName)
        {
            // Both null and empty names throw here. The matching view item catches this and
            // substitutes InitActionFailedHelper.
            if (string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentNullException("serviceName");
            }

            this.serviceName = serviceName;
        }

        protected override void ProcessInstance()
        {
            // Prefix match: "DssHealthMonitor" also picks up any service whose name starts with
            // it, such as "DssHealthMonitor2". Each matched service that is not running gets
            // started.
            var services = this.GetService(this.serviceName);
            // No matching service is not treated as an error. The method returns without setting
            // any result property.
            if (services == null || services.Count == 0)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            foreach (var service in services)
            {
                if (service.Status != ServiceControllerStatus.Running)
                {
                    try
                    {
                        service.Start();
                        // Start failures and the 45-second timeout both land in the catch. Errors
                        // are collected per service, so one failure does not stop the loop.
                        service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 45));
                    }
                    catch (Exception e)
                    {
                        sb.AppendLine(string.Format("Не удалось запустить службу {0}. {1}",
                                              service.DisplayName, e.Message));
                    }
                }
            }

            // Failures are recorded only in AdditionalInfo, one line per service. This method sets
            // neither ErrorMessage nor IsSucceeded.
            if (sb.Length != 0)
            {
                this.AdditionalInfo = sb.ToString();
            }
        }

        private System.Collections.Generic.List<ServiceController> GetService(string serviceName)
        {
            return ServiceController.GetServices().Where(
                x => x.ServiceName.StartsWith(serviceName, StringComparison.InvariantCultureIgnoreCase)).ToList();
        }
    }

    internal class CheckServiceIsRunningAndStop : ProcessServiceInstanceHelperBase
    {
        private string serviceName;

        internal CheckServiceIsRunningAndStop(string serviceName)
        {
            if (string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentNullException("serviceName");
            }

            this.serviceName = serviceName;
        }

        protected override void ProcessInstance()
        {
            var srv = this.GetService(this.serviceName);
            if (srv == null)
            {
                return;
            }

            // Only a Running service is stopped; other states are left as they are. Exceptions
            // from Stop or from the 45-second wait are not caught in this method.
            if (srv.Status == ServiceControllerStatus.Running)
            {
                srv.Stop();
                srv.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 45));
            }
        }

        private ServiceController GetService(string serviceName)
        {
            // Exact, case-insensitive name match. If no service matches, null is returned and
            // there is nothing to stop.
            return ServiceController.GetServices().FirstOrDefault(
                x => x.ServiceName.Equals(serviceName, StringComparison.InvariantCultureIgnoreCase));
        }
    }

    internal class TestsBackUpHelper : ProcessServiceInstanceHelperBase
    {
        private readonly string installPath;
        private readonly string version;

        public TestsBackUpHelper(string version, string installPath)
        {
            this.version = version;
            this.installPath = installPath;
        }
        protected override void ProcessInstance()
        {
            try
            {
                // A missing Tests folder counts as success, with nothing to back up.
                string testsDir = Path.Combine(installPath, "Tests");
                if (!Directory.Exists(testsDir))
                {
                    this.IsSucceeded = true;
                    return;
                }

                // Example: installPath C:\App\HealthMonitor\ and version 1.0.2000.0 give
                // Tests\1.0.2000.0. Only top-level files are copied, so earlier version subfolders
                // are not copied again.
                string versionDir = Path.Combine(testsDir, version);
                Directory.CreateDirectory(versionDir);
                foreach (var testFile in Directory.GetFiles(testsDir, "*.*", SearchOption.TopDirectoryOnly))
                {
                    // The target path replaces the Tests folder prefix with the version folder.
                    // File.Copy does not overwrite, so a second run for the same version throws on
                    // the first existing file and the step fails.
                    File.Copy(testFile, testFile.Replace(testsDir, versionDir));
                }

                this.IsSucceeded = true;
            }
            catch (Exception e)
            {
                this.ErrorMessage = string.Format("Произошла ошибка при резервировании тестов DSS: {0}", e.Message);
                this.IsSucceeded = false;
            }
        }
    }
}
