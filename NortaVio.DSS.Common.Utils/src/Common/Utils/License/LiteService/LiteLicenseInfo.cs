/*
 * Supplies the Lite-specific data that the generic license base works with: the trial serial list,
 * the secret numbers, and a map from the single serial prefix to the Lite service product type.
 */
namespace NortaVio.DSS.Common.Utils.License.LiteService
{
    using System.Collections.Generic;

    /// <summary>
    /// Описывает информацию о лицензии сервиса Lite.
    /// </summary>
    public class LiteLicenseInfo : LicenseInfoBase<LiteLicenseInfo>
    {
        /// <summary>
        /// Referring to TrialLicense before its declaration is valid because a const is a
        /// compile-time value, not a static field set in textual order.
        /// </summary>
        public static readonly IReadOnlyCollection<string> TrialLicenses = new List<string>() { TrialLicense }.AsReadOnly();
        public const string LicensePrefix = "L1";
        public const string TrialLicense = "L120HQ003000Z501LAWDDPYA3";

        private static readonly int[] SecretNumber = new int[] { 0, 0 };

        private static readonly Dictionary<string, ProductType> productCodeToProductType = new Dictionary<string, ProductType>
        {
            { LicensePrefix, ProductType.LiteService }
        };

        private LiteLicenseInfo()
        { }

        protected override int[] SecretNumbers => SecretNumber;

        protected override Dictionary<string, ProductType> ProductCodeToProductType => productCodeToProductType;
    }
}
