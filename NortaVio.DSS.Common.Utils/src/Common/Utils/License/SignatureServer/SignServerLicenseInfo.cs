/*
 * Adapts the generic license base to signature server licenses, where serials prefixed D5 map to
 * the main server and D1 to an additional server. The one trial serial skips checksum and parsing
 * and gets fixed starter values, while parsed serials below major version 2 are rejected. After
 * verification, callers can sum user limits over several serials into MaxUsersNumber, check a
 * current user count against it, which may add state flags and notes, and render a text summary.
 */
namespace NortaVio.DSS.Common.Utils.License.SignatureServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Описывает информацию о лицензии Сервера подписи.
    /// </summary>
    public class SignServerLicenseInfo : LicenseInfoBase<SignServerLicenseInfo>
    {
        /// <summary>
        /// Only the main-server trial serial is listed, and VerifySerialCheckSumm accepts any
        /// listed serial without a checksum.
        /// </summary>
        public static readonly IReadOnlyCollection<string> TrialLicenses = new List<string>() { TrialLicenseMainServer }.AsReadOnly();

        public const string LicensePrefixMainServer = "D5";
        public const string LicensePrefixAdditionalServer = "D1";

        public const string TrialLicenseMainServer = "D5208H003001MRX5ZXXNCE6G9";

        private static readonly int[] SecretNumber = new int[] { 0, 0 };

        private static readonly Dictionary<string, ProductType> productCodeToProductType = new Dictionary<string, ProductType>
        {
            { LicensePrefixAdditionalServer, ProductType.AdditionalServer },
            { LicensePrefixMainServer, ProductType.MainServer }
        };

        /// <summary>
        /// Set only by CheckUserCount, and only when the limit is finite.
        /// </summary>
        private int userCount;

        private SignServerLicenseInfo()
        { }

        protected override int[] SecretNumbers => SecretNumber;

        protected override Dictionary<string, ProductType> ProductCodeToProductType => productCodeToProductType;

        /// <summary>
        /// Получить информацию о лицензии.
        /// </summary>
        /// <returns>Информация о лицензии.</returns>
        public string GetLicenseText()
        {
            StringBuilder licenseText = new System.Text.StringBuilder();
            licenseText.AppendFormat($"{this.GetSerialNumberInfo()}\n");
            licenseText.AppendFormat($"{this.GetOrganizationInfo()}\n");

            // A Broken or NotVerified license shows just serial, organization and the reason;
            // otherwise expiration, type and version follow, plus notes when there are any.
            if (this.State.HasFlag(LicenseState.Broken) || this.State.HasFlag(LicenseState.NotVerified))
            {
                licenseText.Append("Лицензия не действительна.\n");
                licenseText.Append(string.Format("Причина: {0}\n", this.GetAdditionalInfo()));
            }
            else
            {
                licenseText.AppendFormat($"{this.GetExpirationInfo()}\n");
                licenseText.AppendFormat($"{this.GetLicenseTypeInfo()}\n");
                licenseText.AppendFormat($"{this.GetVersionInfo()}\n");

                string additionalInfo = this.GetAdditionalInfo();

                if (!string.IsNullOrEmpty(additionalInfo))
                {
                    licenseText.AppendFormat("Примечания: " + additionalInfo + "\n");
                }
            }

            return licenseText.ToString();
        }

        /// <summary>
        /// Получить информацию о типе лицензии.
        /// </summary>
        /// <returns>Информация о типе лицензии.</returns>
        public string GetLicenseTypeInfo()
        {
            // Every product type other than MainServer, not only AdditionalServer, is labeled as
            // an additional server.
            return "Тип лицензии: " + (this.ProductType == ProductType.MainServer ? "Основной сервер" : "Дополнительный сервер");
        }

        /// <summary>
        /// Проверяет контрольную сумму серийного номера, пробные лицензии считаются корректными.
        /// </summary>
        protected override bool VerifySerialCheckSumm(string serial, string company)
        {
            // Trial serials pass as is; all others go to the base checksum check.
            if (TrialLicenses.Contains(serial))
            {
                return true;
            }

            return base.VerifySerialCheckSumm(serial, company);
        }

        /// <summary>
        /// Проверяет лицензию.
        /// </summary>
        /// <param name="serial">Серийный номер.</param>
        /// <param name="organization">Организация.</param>
        protected override void ParseAndVerifyLicense(string serial, string organization)
        {
            // The trial serial returns before base parsing, so the version check below never
            // applies to it.
            if (serial.Equals(TrialLicenseMainServer))
            {
                this.InitializeTrialLicenseInfo(serial);
                return;
            }

            base.ParseAndVerifyLicense(serial, organization);

            // Checked after base parsing succeeds; a license with major version 1, for example,
            // raises a LicenseException that names version 1.
            if (this.versionMajor < 2)
            {
                throw new LicenseException($"Ожидалась версия лицензии 2.0. Предоставлена версия: {this.versionMajor}");
            }
        }

        /// <summary>
        /// Устанавливает максимальное количество пользователей при перепривязке лицензии к дополнительному серверу подписи.
        /// </summary>
        /// <param name="serialNumbers">Серийные номера.</param>
        public void SetMaxUsersNumberForAdditionalServerLicense(List<string> serialNumbers)
        {
            // An empty list leaves the limit at 0. Example: the trial serial plus one unexpired
            // serial decoding to 3 gives 10 + 300 = 310.
            int maxUsersNumber = 0;

            foreach (string serial in serialNumbers)
            {
                if (serial == TrialLicenseMainServer)
                {
                    maxUsersNumber += 10;
                    continue;
                }

                byte[] serialBytes;
                DecodeSerial(serial, out serialBytes);

                // Serials whose third decoded byte is not 2 add nothing to the sum.
                if (serialBytes[2] == 2)
                {
                    var expirationDate = GetExpirationDate(serialBytes);

                    // Expired serials are skipped, but the loop keeps going with the rest.
                    if (expirationDate < DateTime.Now)
                    {
                        continue;
                    }

                    // Three symbols from offset 9 are decoded and scaled by 100, so a decoded 5
                    // adds 500 users.
                    int additiveMaxUsersNumber = DecodeSymbols(serialBytes, 9, 3) * 100;

                    // A decoded zero means no limit: the result becomes int.MaxValue and the
                    // remaining serials are ignored.
                    if (additiveMaxUsersNumber == 0)
                    {
                        maxUsersNumber = int.MaxValue;
                        break;
                    }

                    maxUsersNumber += additiveMaxUsersNumber;
                }
            }

            this.MaxUsersNumber = maxUsersNumber;
        }

        /// <summary>
        /// Проверяет количество пользователей на корректность в соответствии лицензии.
        /// </summary>
        public void CheckUserCount(int currentUserCount)
        {
            // With no limit, the count is not stored and neither state nor notes change.
            if (MaxUsersNumber == int.MaxValue)
            {
                return;
            }

            this.userCount = currentUserCount;

            // At or over the limit the Exceeded flag is set, so a limit of 0 is exceeded even with
            // no users. Flags are ORed in and each call that hits a branch appends another note.
            if (this.userCount >= this.MaxUsersNumber)
            {
                this.State |= NortaVio.DSS.Common.Utils.License.LicenseState.Exceeded;
                this.additionalInfo.Add("Внимание! Создание новых пользователей невозможно.");
            }
            else if ((this.MaxUsersNumber - currentUserCount) < (this.MaxUsersNumber * 0.1))
            {
                this.State |= NortaVio.DSS.Common.Utils.License.LicenseState.NearExceeded;
                this.additionalInfo.Add("Внимание! Количество пользователей подходит к концу.");
            }
        }

        /// <summary>
        /// Trial values: the license never expires, is a verified main-server starter license of
        /// version 2.0, and allows 10 users, the same 10 that
        /// SetMaxUsersNumberForAdditionalServerLicense counts for it.
        /// </summary>
        private void InitializeTrialLicenseInfo(string serial)
        {
            this.SerialNumber = serial;
            this.ExpireDate = DateTime.MaxValue;
            this.LicenseType = License.LicenseType.Starter;
            this.ProductType = ProductType.MainServer;
            this.versionMajor = 2;
            this.versionMinor = 0;
            this.State = LicenseState.Verified;
            this.MaxUsersNumber = 10;
        }
    }
}
