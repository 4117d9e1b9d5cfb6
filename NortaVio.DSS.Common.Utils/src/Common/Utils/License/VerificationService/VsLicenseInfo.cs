/*
 * Describes a verification-service license. The base class parses and verifies the serial, and
 * this type supplies its product-code table, adds a major-version check, and formats the result as
 * text or as a view model. The constructor is private, so other code cannot create instances
 * directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NortaVio.DSS.Common.Utils.License.VerificationService
{
    /// <summary>
    /// Содержит информацию о лицензии на сервис верификации.
    /// </summary>
    public class VsLicenseInfo : LicenseInfoBase<VsLicenseInfo>
    {
        private static readonly int[] SecretNumber = { 0, 0 };

        private static readonly int ProductMajorVersion = 2;

        /// <summary>
        /// LicenseInfoUtils compares the first two characters of a serial with this prefix to send
        /// it to this type. It is also the only product code in the table below.
        /// </summary>
        public const string LicensePrefix = "NY";

        private static readonly Dictionary<string, ProductType> productCodeToProductType = new Dictionary<string, ProductType>()
        {
            { LicensePrefix, ProductType.VerificationService }
        };

        private VsLicenseInfo() : base() {}

        protected override int[] SecretNumbers => SecretNumber;
        protected override Dictionary<string, ProductType> ProductCodeToProductType => productCodeToProductType;

        protected override void ParseAndVerifyLicense(string serial, string organization, string installDateEncoded)
        {
            base.ParseAndVerifyLicense(serial, organization, installDateEncoded);
            // This check runs after the base parse, so versionMajor is already filled in. A 1.x or
            // 3.x license fails here with a message that asks for 2.0.
            if (this.versionMajor != ProductMajorVersion)
            {
                throw new LicenseException($"Введена лицензия для версии продукта {this.versionMajor + "." + this.versionMinor}. Требуется лицензия для версии: {ProductMajorVersion + ".0"}.");
            }
        }

        /// <summary>
        /// Получить информацию о лицензии в виде строки.
        /// </summary>
        public string GetLicenseText()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(GetSerialNumberInfo() + "\n");
            sb.AppendFormat(GetOrganizationInfo() + "\n");

            // A broken or unverified license stops after the serial and organization lines and
            // shows the reason. Expiry and version appear only for licenses that pass this check.
            if (this.State.HasFlag(LicenseState.Broken) || this.State.HasFlag(LicenseState.NotVerified))
            {
                sb.Append("Лицензия не действительна.\n");
                sb.Append($"Причина: {this.GetAdditionalInfo()}\n");
                return sb.ToString();
            }

            sb.AppendFormat(GetExpirationInfo() + "\n");
            sb.AppendFormat(GetVersionInfo() + "\n");
            var additionalInfo = this.GetAdditionalInfo();
            if (!string.IsNullOrEmpty(additionalInfo))
            {
                sb.AppendFormat($"Примечания: {additionalInfo}\n");
            }
            return sb.ToString();
        }

        public override TModel AsInfoModel<TModel>()
        {
            var model = base.AsInfoModel<TModel>();
            // For this product, the model shows a dash instead of a user count.
            model.MaxUsersNumber = "-";
            return model;
        }
    }
}
