/*
 * Parses and verifies identity-service license serials on top of the generic license base class.
 * ParseAndVerifyLicense handles two kinds of serial. Three fixed trial serials get preset values.
 * Any other serial goes through the base parse, and its sixth character is then mapped to an
 * authentication method type name. IsUsersNumberEnough records a failed user-count check in the
 * shared state flags and the additionalInfo list. GetLicenseText later reads those to build a
 * readable summary.
 */
namespace NortaVio.DSS.Common.Utils.License
{
    using System;
    using System.Text;
    using System.Collections.Generic;
    using NortaVio.DSS.Identity.Properties;

    public class IdentityLicenseInfo : LicenseInfoBase<IdentityLicenseInfo>
    {
        /// <summary>
        /// Shared by all instances and handed to the base class through SecretNumbers.
        /// </summary>
        private static readonly int[] secretNumber = new int[] { 0, 0 };

        /// <summary>
        /// Maps the serial prefix to the product type and is handed to the base class through
        /// ProductCodeToProductType. It references a const, so declaring the const further down
        /// does not affect initialisation.
        /// </summary>
        private static Dictionary<string, ProductType> productCodeToProductType = new Dictionary<string, ProductType>
        {
            { serialPrefixIdentity, ProductType.Standard }
        };

        // Префикс лицензии для ЭЦП-сервис Аутентификация
        private const string serialPrefixIdentity = "A5";

        // Допустимые коды вида аутентификации
        private const string serialCloudCsp = "C";
        private const string serialSimAuth = "M";
        private const string serialMobileAuth = "D";

        // Допустимые значения вида аутентификации
        private string identityMethodType = "CloudCsp";

        // Серийные номера триал-лицензий для различных видов ЭЦП-Аутентификации

        private const string trialSerialCloudCsp = "CloudCSP Trial License";
        private const string trialSerialSimAuth = "SimAuth Trial License";
        private const string trialSerialMobileAuth = "myDSS Trial License";

        /// <summary>                                             
        /// Keys used for decryption.
        /// </summary>
        protected override int[] SecretNumbers
        {
            get 
            { 
                return secretNumber;
            }
        }

        protected override Dictionary<string, ProductType> ProductCodeToProductType
        {
            get
            {
                return productCodeToProductType;
            }
        }

        private int userCount;

        /// <summary>
        /// A maxUsersNumber equal to int.MaxValue marks an unlimited user count.
        /// IsUsersNumberEnough uses the same marker to skip counting.
        /// </summary>
        public bool IsUsersNumberUnlimited
        {
            get
            {
                return maxUsersNumber == int.MaxValue;
            }
        }

        /// <summary>
        /// Holds "CloudCsp" until ParseAndVerifyLicense or the trial setup assigns a mapped value.
        /// </summary>
        public string IdentityMethodType
        {
            get
            {
                return identityMethodType;
            }
        }

        protected Dictionary<string, string> IdentityCodeToIdentityMethodType
        {
            get
            {
                return identityCodeToIdentityMethodType;
            }
        }

        /// <summary>
        /// Keys are the single character read at position 5 of the serial, and values are the names
        /// stored in identityMethodType.
        /// </summary>
        private static Dictionary<string, string> identityCodeToIdentityMethodType = new Dictionary<string, string>
        {
            { serialCloudCsp, "CloudCsp" },
            { serialSimAuth, "SimAuth" },
            { serialMobileAuth, "MobileAuth" }
        };

        /// <summary>
        /// Private, so code outside this class cannot call it. additionalInfo starts empty so that
        /// later checks can append reasons to it.
        /// </summary>
        private IdentityLicenseInfo()
            : base()
        {
            additionalInfo = new List<string>();
        }

        /// <summary>
        /// Writes one line for the serial and one for the organisation. If the state has Broken or
        /// Expired, it then writes an invalid-license notice with the reason from
        /// GetAdditionalInfo. Otherwise it writes expiry and version lines, plus a notes line when
        /// GetAdditionalInfo returns text. Every line ends in a newline.
        /// </summary>
        public string GetLicenseText()
        {
            StringBuilder licenseText = new StringBuilder();
            licenseText.AppendFormat(GetSerialNumberInfo() + "\n");
            licenseText.AppendFormat(GetOrganizationInfo() + "\n");
            if (state.HasFlag(LicenseState.Broken) || state.HasFlag(LicenseState.Expired))
            {
                licenseText.Append("Лицензия не действительна.\n");
                licenseText.Append(string.Format("Причина: {0}\n", GetAdditionalInfo()));
            }
            else
            {
                licenseText.AppendFormat(GetExpirationInfo() + "\n");
                licenseText.AppendFormat(GetVersionInfo() + "\n");
                string additionalInfo = GetAdditionalInfo();
                if (!string.IsNullOrEmpty(additionalInfo))
                {
                    licenseText.AppendFormat("Примечания: " + additionalInfo + "\n");
                } 
            }

            return licenseText.ToString();
        }

        /// <summary>
        /// A trial serial must equal one of the three trial constants exactly (case-sensitive), and
        /// it skips base verification entirely. Any other serial goes through
        /// base.ParseAndVerifyLicense first, and then the sixth character of serialNumber picks the
        /// method type. For example, "M" in that position gives "SimAuth", while a character
        /// missing from the map throws LicenseException.
        /// </summary>
        protected override void ParseAndVerifyLicense(string serial, string organization)
        {
            // Для Trial версий лицензия не содержит определенной информации, представляется лишь одно поле с названием
            if (serial.Equals(trialSerialCloudCsp) || serial.Equals(trialSerialSimAuth) || serial.Equals(trialSerialMobileAuth))
            {
                InitializeTrialLicenseInfo(serial);
                return;
            }

            base.ParseAndVerifyLicense(serial, organization);

            // Needs serialNumber to be at least six characters long, because Substring throws
            // ArgumentOutOfRangeException otherwise.
            string identityMethodTypeCode = serialNumber.Substring(5, 1);
            if (!IdentityCodeToIdentityMethodType.ContainsKey(identityMethodTypeCode))
            {
                throw new LicenseException(serial, Resources.ErrMsgLicenseInvalidProductCode);
            }

            identityMethodType = IdentityCodeToIdentityMethodType[identityMethodTypeCode];
        }

        /// <summary>
        /// Unlimited licenses pass without storing the count. Otherwise the count is kept in
        /// userCount and must be strictly below MaxUsersNumber. With the trial maximum of 10, nine
        /// users pass and ten fail.
        /// </summary>
        public bool IsUsersNumberEnough(int assignedUsersNumber)
        {
            if (MaxUsersNumber == int.MaxValue)
            {
                return true;
            }

            userCount = assignedUsersNumber;
            if (userCount >= MaxUsersNumber)
            {
                // A failing call sets the UserCountExceeded flag and appends a reason. A later
                // passing call clears neither.
                state |= LicenseState.UserCountExceeded;
                additionalInfo.Add(Resources.ErrMsgLicenseUserCountExceeded);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Trial licenses never expire (DateTime.MaxValue), allow 10 users and report version 1.0.
        /// The switch has no default because the caller passes only the three trial serials.
        /// </summary>
        private void InitializeTrialLicenseInfo(string serial)
        {

            switch (serial)
            {
                case trialSerialCloudCsp:
                    identityMethodType = "CloudCsp";
                    break;
                case trialSerialSimAuth:
                    identityMethodType = "SimAuth";
                    break;
                case trialSerialMobileAuth:
                    identityMethodType = "MobileAuth";
                    break;
            }

            serialNumber = serial;
            expireDate = DateTime.MaxValue;
            licenseType = LicenseType.Trial;
            productType = ProductType.Standard;
            maxUsersNumber = 10;
            versionMajor = 1;
            versionMinor = 0;
        }
    }
}
