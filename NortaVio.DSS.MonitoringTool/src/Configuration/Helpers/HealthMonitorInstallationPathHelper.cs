/*
 * Locates installed products through MsiManager and derives installation folders and versions from
 * them. Every call creates new MsiManager instances and queries them again; nothing is cached.
 * When no matching product is installed, each method throws a plain Exception with the same
 * resource message.
 */
using System;
using System.IO;

using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.MonitoringTool.Properties;

namespace NortaVio.DSS.MonitoringTool.Configuration.Helpers
{
    /// <summary>
    /// Вспомагательный класс для определения расположения мониторинга.
    /// </summary>
    public static class HealthMonitorInstallationPathHelper
    {
        /// <summary>
        /// Получить путь установки DSS.
        /// </summary>
        /// <returns>Installation path.</returns>
        /// <exception cref="System.Exception">Installation path not resolved.</exception>
        public static string GetDssInstalationPath()
        {
            // Products are tried in a fixed order and the first installed one wins:
            // SignatureServer, SigningService, VerificationService, then HealthMonitor.
            MsiManager manager = new MsiManager(MsiManager.ProductType.SignatureServer);
            if (manager.IsInstalled)
            {
                return manager.InstallDirectory;
            }

            manager = new MsiManager(MsiManager.ProductType.SigningService);
            if (manager.IsInstalled)
            {
                return manager.InstallDirectory;
            }

            manager = new MsiManager(MsiManager.ProductType.VerificationService);
            if (manager.IsInstalled)
            {
                return manager.InstallDirectory;
            }

            manager = new MsiManager(MsiManager.ProductType.HealthMonitor);
            if (manager.IsInstalled)
            {
                return manager.InstallDirectory;
            }

            throw new Exception(Resources.DssInstallPathNotResolved);
        }

        /// <summary>
        /// Получить путь установки модуля мониторинга.
        /// </summary>
        /// <returns>Installation path.</returns>
        public static string GetInstallationPath()
        {
            // Only the HealthMonitor product counts here, and a HealthMonitor subfolder is
            // appended to its directory, so an install directory D becomes D\HealthMonitor; the
            // Plugins and Tests folders are resolved below this path.
            string path;

            MsiManager manager = new MsiManager(MsiManager.ProductType.HealthMonitor);
            if (manager.IsInstalled)
            {
                path = manager.InstallDirectory;
            }
            else
            {
                throw new Exception(Resources.DssInstallPathNotResolved);
            }

            return Path.Combine(path, "HealthMonitor");
        }

        /// <summary>
        /// Получить установленную версию DSS.
        /// </summary>
        public static Version GetInstalledDssVersion()
        {
            // Uses the same order as GetDssInstalationPath but leaves out HealthMonitor, so a
            // machine with only the monitoring product installed gets an exception instead of a
            // version.
            MsiManager manager = new MsiManager(MsiManager.ProductType.SignatureServer);
            if (manager.IsInstalled)
            {
                return manager.Version;
            }

            manager = new MsiManager(MsiManager.ProductType.SigningService);
            if (manager.IsInstalled)
            {
                return manager.Version;
            }

            manager = new MsiManager(MsiManager.ProductType.VerificationService);
            if (manager.IsInstalled)
            {
                return manager.Version;
            }

            throw new Exception(Resources.DssInstallPathNotResolved);
        }
    }
}
