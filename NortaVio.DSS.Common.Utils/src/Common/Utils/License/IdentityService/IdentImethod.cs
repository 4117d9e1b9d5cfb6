/*
 * Declares two identity-method enums: a display set numbered from 1, and a license set numbered
 * from 0 whose later members are aliases of its first four values.
 */
namespace NortaVio.DSS.Common.Utils.License.IdentityService
{
    /// <summary>
    /// Defines the <see cref="IdentityMethodDisplayName" />.
    /// </summary>
    public enum IdentityMethodDisplayName
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no named member.
        /// </summary>
        myDSS = 1,
        SimAuth = 2,
        CloudCSP = 3,
        DSSClient = 4

    }

    /// <summary>
    /// Defines the <see cref="LicenseIdentityMethodTypes" />.
    /// </summary>
    public enum LicenseIdentityMethodTypes
    {
        CloudCsp = 0,
        SimAuth = 1,
        MobileAuth = 2,
        MyDssAuth = 3,
        /// <summary>
        /// Aliases share a value, so Mobile equals MobileAuth (2) and ToString on such a value may
        /// return either name.
        /// </summary>
        Mobile = MobileAuth,
        MyDss = MyDssAuth,
        CloudCspLicense = CloudCsp,
        SimAuthLicense = SimAuth,
        MobileAuthLicense = MobileAuth,
        MyDssAuthType = MyDssAuth
    }
}
