/*
 * Finds an installed product by scanning the Windows uninstall registry under HKLM, first in the
 * 64-bit view and then in the 32-bit view, and stops at the first subkey whose DisplayName equals
 * the ProductType member name, ignoring case. All registry reads happen once, in the constructor,
 * which copies InstallLocation, InstallDate and DisplayVersion into the instance, so a later
 * install or removal is not seen by an existing instance. Version parses the stored DisplayVersion
 * again on each read.
 */
using System;
using Microsoft.Win32;
using NortaVio.DSS.Common.Utils.Properties;

namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Сведения об установленном продукте из регистрации Windows Installer
    /// (HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{код продукта}: DisplayName, InstallLocation,
    /// DisplayVersion, InstallDate). Продукт узнаётся по DisplayName, равному имени элемента <see cref="ProductType"/>.
    /// </summary>
    public class MsiManager
    {
        /// <summary>
        /// Устанавливаемые продукты.
        /// </summary>
        public enum ProductType
        {
            /// <summary>
            /// Each member name is compared as text with DisplayName, so renaming a member,
            /// underscores included, changes which registration it finds.
            /// </summary>
            SignatureServer,
            SignServer,
            SigningService,
            VerificationService,
            LiteSignatureService,
            STS,
            FrontEnd,
            AnalyticsService,
            CITrustSts,
            DSSServer,
            DSSService,
            DSSClient,
            DSSMinimum,
            HealthMonitor,
            AdsWS,
            AdsAdminWS,
            AdsNS,
            AdsAdminNS,
            CAdES_WS,
            SigServ_WS,
            TspWS,
            ValidPath_WS,
            OcspHttpService,
            SQLServer
        }

        private const string UninstallKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        private readonly string displayVersion;

        /// <summary>
        /// Ищет регистрацию продукта (в 64- и 32-разрядном представлении реестра).
        /// </summary>
        public MsiManager(ProductType productType)
        {
            // If the same DisplayName is registered in both views, the 64-bit entry wins because
            // that view is searched first.
            foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey uninstall = baseKey.OpenSubKey(UninstallKeyPath))
                {
                    // A view without the Uninstall key is skipped rather than treated as an error;
                    // if neither view has it, IsInstalled stays false and all the strings stay
                    // null.
                    if (uninstall == null)
                    {
                        continue;
                    }

                    foreach (string name in uninstall.GetSubKeyNames())
                    {
                        using (RegistryKey product = uninstall.OpenSubKey(name))
                        {
                            // An absent or non-string DisplayName becomes null through the as
                            // cast, and Equals with a null argument returns false, so such subkeys
                            // never match.
                            if (product != null && productType.ToString().Equals(product.GetValue("DisplayName") as string, StringComparison.OrdinalIgnoreCase))
                            {
                                IsInstalled = true;
                                InstallDirectory = product.GetValue("InstallLocation") as string;
                                InstallDate = product.GetValue("InstallDate") as string;
                                displayVersion = product.GetValue("DisplayVersion") as string;
                                // Returning here ends both loops, and the using blocks still
                                // dispose the product, uninstall and base keys.
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Продукт установлен.
        /// </summary>
        public bool IsInstalled { get; private set; }

        /// <summary>
        /// Папка установки продукта (InstallLocation).
        /// </summary>
        public string InstallDirectory { get; private set; }

        /// <summary>
        /// Дата установки (yyyyMMdd).
        /// </summary>
        public string InstallDate { get; private set; }

        /// <summary>
        /// Версия продукта; null, если продукт не установлен.
        /// </summary>
        public Version Version
        {
            get
            {
                if (!IsInstalled)
                {
                    return null;
                }

                Version version;
                // An installed product whose DisplayVersion is missing or not in Version form
                // throws here rather than returning null; for example "1.2.3" parses but "v1.2"
                // does not.
                if (!System.Version.TryParse(displayVersion, out version))
                {
                    throw new InvalidOperationException(Resources.MSIMgrParseVersionFailed);
                }

                return version;
            }
        }
    }
}
