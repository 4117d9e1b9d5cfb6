/*
 * Parses and checks a monitoring license serial on top of LicenseInfoBase, which supplies
 * normalization, decoding, checksum verification and install-date reading. Parsing accepts only
 * serials whose two-character product code is in the code table. It then decodes the serial to
 * bytes, verifies the checksum against the organization name, and reads the version, license kind
 * and expiry from fixed byte positions. State ends as Licensed or Expired, or as Invalid on a
 * checksum failure. MonigotringLicenceType comes from one character of the serial text.
 */
using NortaVio.DSS.Common.Utils.License;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.MonitoringTool.Configuration.Licence
{
    public class LicenseInfo : LicenseInfoBase<LicenseInfo>
    {
        private const string SerialPrefixAdditional = "HM";

        private static readonly int[] SecretNumber = new int[] { 0, 0 };

        public LicenceTestType MonigotringLicenceType { get; private set; }

        protected override int[] SecretNumbers
        {
            get { return SecretNumber; }
        }

        /// <summary>
        /// Holds only the HM code, so any other product prefix is rejected.
        /// </summary>
        private static Dictionary<string, ProductType> productCodeToProductType = new Dictionary<string, ProductType>() { { SerialPrefixAdditional, ProductType.DssAdditional } };

        protected override Dictionary<string, ProductType> ProductCodeToProductType
        {
            get { return LicenseInfo.productCodeToProductType; }
        }

        /// <summary>
        /// State is reset to NotRegistered before any check, so a throw from normalization, from
        /// the product-code check or from decoding leaves it there; only a checksum failure sets
        /// Invalid before throwing.
        /// </summary>
        protected override void ParseAndVerifyLicense(string serial, string organization)
        {
            CompanyName = organization ?? String.Empty;
            State = LicenseState.NotRegistered;

            SerialNumber = NormalizeSerialNumber(serial);

            var productCode = SerialNumber.Substring(0, 2);

            if (!ProductCodeToProductType.ContainsKey(productCode))
            {
                throw new LicenseException(serial, Properties.Resources.ErrMsgLicenseInvalidProductCode);
            }

            ProductType = ProductCodeToProductType[productCode];

            byte[] data;
            
            DecodeSerial(SerialNumber, out data);

            if (!VerifySerialCheckSumm(SerialNumber, this.CompanyName))
            {
                State = LicenseState.Invalid;

                throw new LicenseException(SerialNumber, Properties.Resources.ErrMsgLicenseInvalidCompanyNameOrLicense);
            }

            // Bytes 2 and 3 hold the version; byte 6 selects the kind: 0x00 is standard, 0x03 is
            // extended, and any other value throws.
            versionMajor = data[2];
            versionMinor = data[3];

            var licType = data[6];
            if (licType == 0x00)
            {
                LicenseType = LicenseType.Стандартная;
            }
            else if (licType == 0x03)
            {
                LicenseType = LicenseType.Расширенная;
            }
            else
            {
                throw new LicenseException(serial, string.Format("Неизвестный тип лицензии {0}.", licType));
            }

            ExpireDate = GetExpirationDate(data);

            State = LicenseState.Licensed;

            // Expiry is compared with local time. An expired license keeps its parsed data and
            // only gets a message added to additionalInfo.
            if (ExpireDate < DateTime.Now)
            {
                State = LicenseState.Expired;
                additionalInfo.Add(Properties.Resources.ErrMsgLicenseExpired);
            }

            SetMonitoringLicenceType(serial);
        }

        /// <summary>
        /// The encoded install date has to be stored before parsing, because the expiry of a
        /// standard license is computed from it.
        /// </summary>
        protected override void ParseAndVerifyLicense(string serial, string organization, string installDateEncoded)
        {
            InstallDateEncoded = installDateEncoded;

            ParseAndVerifyLicense(serial, organization);
        }

        /// <summary>
        /// Получить дату истечения срока действия лицензии.
        /// </summary>
        /// <param name="data">Закодированная часть серийного номера лицензии с датой истечения срока действия лицензии.</param>
        /// <returns>Дата истечения срока действия лицензии.</returns>
        private DateTime GetExpirationDate(byte[] data)
        {
            // An extended license takes its date from bytes 12 to 14, with 2006 added to the year
            // byte, and only when the three sum to more than zero; otherwise the initial value
            // stays. A standard license counts months from the verified install date: 12 remaining
            // months put the expiry twelve months after installation, while zero months or an
            // install date of MaxValue give MaxValue.
            DateTime expirationDate = DateTime.MinValue;

            if (data[6] == 0x03)
            {
                // Для расширенных: нулевые значения означают бессрочную лицензию, иначе год хранится со смещением 2006
                int year = data[12];
                int month = data[13];
                int day = data[14];

                if ((year + month + day) > 0)
                {
                    expirationDate = new DateTime(year + 2006, month, day);
                }
            }
            else
            {
                int monthsRemain = DecodeSymbols(data, 7, 2);

                InstallDate = DateTime.MinValue;
                InstallDate = ReadAndVerifyInstallDate(InstallDateEncoded);

                if (InstallDate != DateTime.MaxValue)
                {
                    expirationDate = (monthsRemain > 0 ? InstallDate.AddMonths(monthsRemain) : DateTime.MaxValue);
                }
                else
                {
                    expirationDate = DateTime.MaxValue;
                }
            }

            return expirationDate;
        }

        private void SetMonitoringLicenceType(string licence)
        {
            // Reads the serial as passed in, not the normalized SerialNumber, and needs at least
            // seven characters. 'G' counts only when the fifth character is 'N'; any unlisted
            // character throws with that character in the message.
            char typeChar = licence[6];
            if (typeChar == 'X')
            {
                MonigotringLicenceType = LicenceTestType.MonitoringCenter;
                return;
            }

            if (typeChar == 'D')
            {
                MonigotringLicenceType = LicenceTestType.Dss;
                return;
            }

            if (typeChar == '5')
            {
                MonigotringLicenceType = LicenceTestType.CaCa;
                return;
            }

            if (typeChar == 'R')
            {
                MonigotringLicenceType = LicenceTestType.CaRa;
                return;
            }

            if (typeChar == 'P')
            {
                MonigotringLicenceType = LicenceTestType.Ocsp;
                return;
            }

            if (typeChar == 'T')
            {
                MonigotringLicenceType = LicenceTestType.Tsp;
                return;
            }

            if (typeChar == 'V')
            {
                MonigotringLicenceType = LicenceTestType.Svs;
                return;
            }

            if (typeChar == 'A')
            {
                MonigotringLicenceType = LicenceTestType.Ota;
                return;
            }

            if (typeChar == 'G' && licence[4] == 'N')
            {
                MonigotringLicenceType = LicenceTestType.Ngate;
                return;
            }

            throw new LicenseException(licence, string.Format(Properties.Resources.ErrMsgLicenseInvalidChar, typeChar.ToString()));
        }

        public string GetShortExpirationString()
        {
            // Returns the text between the first and second colons of the expiration info; a
            // string without a colon makes the index throw.
            var fullString = GetExpirationInfo();
            return fullString.Split(':')[1];
        }
    }
}
