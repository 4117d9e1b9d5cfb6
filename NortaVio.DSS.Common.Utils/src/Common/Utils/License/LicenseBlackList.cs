/*
 * Rejects any license whose serial number is in a fixed blacklist by throwing LicenseException,
 * and returns silently otherwise. Both public entry points, for one license or a sequence, pass
 * the serial to one private normalising comparison.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Utils.License
{
    public static class LicenseBlackList
    {
        /// <summary>
        /// The first blacklisted license ends the loop, because the exception escapes it and later
        /// licenses go unchecked.
        /// </summary>
        public static void CheckLicenses<T>(IEnumerable<LicenseInfoBase<T>> licenses) where T: LicenseInfoBase<T>
        {
            foreach (var licenseInfo in licenses)
            {
                CheckLicense(licenseInfo);
            }
        }

        public static void CheckLicense<T>(LicenseInfoBase<T> license) where T : LicenseInfoBase<T>
        {
            CheckLicense(license.SerialNumber);
        }

        private static void CheckLicense(string licenseSerial)
        {
            foreach (var blackLicenseSerial in BlackList)
            {
                if (LicensesSerialsEqual(licenseSerial, blackLicenseSerial))
                {
                    throw new LicenseException($"Лицензия с серийным номером \"{licenseSerial}\" находится в черном списке лицензий.");
                }
            }
        }

        private static bool LicensesSerialsEqual(string licenseSerial1, string licenseSerial2)
        {
            // Both sides lose hyphens, are trimmed and lowercased, so " ab-12 " and "AB12" compare
            // equal; two null serials also count as equal.
            return string.Equals(licenseSerial1?.Replace("-", "").Trim().ToLower(), licenseSerial2?.Replace("-", "").Trim().ToLower());
        }

        private static readonly List<string> BlackList = new List<string>()
        {
            "A5100D100000QK4FWPQ1FT5BZ",
            "A5100C1000000CUR87E8AA59N",
            "D5208-U1000-00EQW-29YHP-PQ5TH",
            "L110RL100000RPCYN5XBMT9K9"
        };
    }
}
