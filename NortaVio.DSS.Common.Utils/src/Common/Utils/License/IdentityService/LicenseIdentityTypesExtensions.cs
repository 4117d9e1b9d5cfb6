/*
 * Converts between the internal identity method enum and its display identifier, and gives each
 * method a fixed Russian license description. The two conversions are inverses over the four known
 * values. Every method throws NotSupportedException for any other value, including undefined enum
 * values.
 */
namespace NortaVio.DSS.Common.Utils.License.IdentityService
{
    using System;

    public static class LicenseIdentityTypesExtensions
    {
        /// <summary>
        /// The names differ between the enums: myDSS maps to MobileAuth and DSSClient maps to
        /// MyDssAuth, the reverse of GetFriendlyId.
        /// </summary>
        public static LicenseIdentityMethodTypes GetMethodType(this IdentityMethodDisplayName methodTypeId)
        {
            switch (methodTypeId)
            {
                case IdentityMethodDisplayName.CloudCSP:
                    return LicenseIdentityMethodTypes.CloudCsp;
                case IdentityMethodDisplayName.SimAuth:
                    return LicenseIdentityMethodTypes.SimAuth;
                case IdentityMethodDisplayName.myDSS:
                    return LicenseIdentityMethodTypes.MobileAuth;
                case IdentityMethodDisplayName.DSSClient:
                    return LicenseIdentityMethodTypes.MyDssAuth;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Used by IdentityLicenseInfo.AsInfoModel to fill LicenseeMethod, so an unmapped method
        /// makes model creation throw.
        /// </summary>
        public static IdentityMethodDisplayName GetFriendlyId(this LicenseIdentityMethodTypes methodType)
        {
            switch (methodType)
            {
                case LicenseIdentityMethodTypes.CloudCsp:
                    return IdentityMethodDisplayName.CloudCSP;
                case LicenseIdentityMethodTypes.SimAuth:
                    return IdentityMethodDisplayName.SimAuth;
                case LicenseIdentityMethodTypes.MobileAuth:
                    return IdentityMethodDisplayName.myDSS;
                case LicenseIdentityMethodTypes.MyDssAuth:
                    return IdentityMethodDisplayName.DSSClient;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Every result starts with the shared preamble; IdentityLicenseInfo.AsInfoModel uses it to
        /// fill LicenseDescription.
        /// </summary>
        public static string GetFriendlyDescription(this LicenseIdentityMethodTypes methodType)
        {
            const string PreambleText = "Лицензия на право использования ПО ";
            switch (methodType)
            {
                case LicenseIdentityMethodTypes.CloudCsp:
                    return PreambleText +
                           "\"Модуль доступа \"КриптоПро Cloud CSP\" для ПАК \"КриптоПро DSS\" версии 2.0";
                case LicenseIdentityMethodTypes.SimAuth:
                    return PreambleText +
                           "\"Модуль аутентификации SIM для ПАК \"КриптоПро DSS\" версии 2.0";
                case LicenseIdentityMethodTypes.MobileAuth:
                    return PreambleText +
                           "\"Модуль аутентификации myDSS для ПАК \"КриптоПро DSS\" версии 2.0";
                case LicenseIdentityMethodTypes.MyDssAuth:
                    return PreambleText +
                           "\"Модуль аутентификации DSS Client для ПАК \"КриптоПро DSS\" версии 2.0";
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
