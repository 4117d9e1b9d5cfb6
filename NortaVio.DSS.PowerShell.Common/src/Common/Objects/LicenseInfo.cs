/*
 * License output objects. LicenseInfo holds the type, serial number, company and version, with the
 * expiry date and user limit stored as strings. UsersInfo pairs an assigned-user count with a
 * string limit. IdentityLicenseInfo adds an assigned count and a subscription period.
 */
using NortaVio.DSS.Common.Utils.License;

namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class LicenseInfo
    {
        public LicenseType LicenseType { get; set; }
        public string SerialNumber { get; set; }
        public string CompanyName { get; set; }
        public string ExpirationDate { get; set; }
        public string MaxUsersNumber { get; set; }
        public string ProductVersion { get; set; }
    }

    public class UsersInfo
    {
        public int AssignedUsersNumber { get; set; }
        public string TotalUsersNumberLimit { get; set; }
    }

    public class IdentityLicenseInfo : LicenseInfo
    {
        public int AssignedUsersNumber { get; set; }
        public string SubscriptionPeriod { get; set; }
    }
}
