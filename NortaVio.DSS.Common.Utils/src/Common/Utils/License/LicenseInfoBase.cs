/*
 * Parses and verifies license serial codes for a derived license type T and exposes the decoded
 * fields and formatted info strings. The static TryParseAndVerifyLicense methods create a T, then
 * run one of two ParseAndVerifyLicense overloads. Each overload normalizes the 25-character serial
 * and maps its two-character prefix to a product type through ProductCodeToProductType. It turns
 * the first 17 characters into 5-bit values with the 32-symbol alphabet, checks a truncated SHA-1
 * checksum of the serial and company salted with SecretNumbers, and then derives version, license
 * type and expiration. Install dates travel as a checksummed string that EncodeInstallDate writes
 * and ReadAndVerifyInstallDate reads back.
 */
namespace NortaVio.DSS.Common.Utils.License
{
    using NortaVio.DSS.Common.Utils.Properties;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Базовый класс для лицензии
    /// </summary>
    public partial class LicenseInfoBase<T> where T : LicenseInfoBase<T>
    {
        /// <summary>
        /// База для преобразования серийных кодов
        /// </summary>
        private const string alphabet = "0123456789ABCDEFGHKLMNPQRTUVWXYZ";

        /// <summary>
        ///Дополнительная информация о лицензии.
        /// </summary>
        protected List<string> additionalInfo = new List<string>();

        /// <summary>
        /// Количество байт хеша
        /// </summary>
        private const int serialHashLength = 8;

        /// <summary>
        ///Дата окончания действия лицензии.
        /// </summary>
        protected DateTime expireDate = DateTime.MinValue;

        /// <summary>
        ///Дата установки лицензии.
        /// </summary>
        protected DateTime installDate = DateTime.MinValue;

        /// <summary>
        ///Дата установки(в зашифрованном виде).
        /// </summary>
        protected string installDateEncoded = string.Empty;

        /// <summary>
        /// Количество символов для представления серийного кода
        /// </summary>
        protected const int serialLength = 25;

        /// <summary>
        /// Тип продукта
        /// </summary>
        protected ProductType productType = ProductType.AdditionalServer;

        /// <summary>
        ///Серийный номер	
        /// </summary>
        protected string serialNumber = string.Empty;

        /// <summary>
        ///Организация.
        /// </summary>
        protected string organization = string.Empty;

        /// <summary>
        /// Основная версия ПО
        /// </summary>
        protected int versionMajor;

        /// <summary>
        /// Дополнительная версия ПО
        /// </summary>
        protected int versionMinor;

        /// <summary>
        /// Тип лицензии
        /// </summary>
        protected LicenseType licenseType;

        /// <summary>
        /// Состояние лицензии
        /// </summary>
        protected LicenseState state;

        /// <summary>
        /// Период продления.
        /// </summary>
        protected uint subscriptionPeriod;

        /// <summary>
        /// Максимальное число пользователей
        /// </summary>
        protected int maxUsersNumber;

        /// <summary>
        /// Создание экземпляра 
        /// </summary>
        private static T Create()
        {
            // Passing true lets Activator use a non-public parameterless constructor; if T has
            // none, the exception escapes the Try methods because they call Create before their
            // try block.
            return (T)Activator.CreateInstance(typeof(T), true);
        }

        #region Свойства

        /// <summary>
        /// Дата окончания
        /// </summary>
        public DateTime ExpireDate
        {
            get { return expireDate; }
            protected set { expireDate = value; }
        }

        /// <summary>
        /// Дата установки
        /// </summary>
        public DateTime InstallDate
        {
            get { return installDate; }
            protected set { installDate = value; }
        }

        /// <summary>
        /// Дата установки в закодированном виде
        /// </summary>
        public string InstallDateEncoded
        {
            get { return installDateEncoded; }
            protected set { installDateEncoded = value; }
        }

        /// <summary>
        /// Тип лицензии
        /// </summary>
        public LicenseType LicenseType
        {
            get { return licenseType; }
            protected set { licenseType = value; }
        }

        /// <summary>
        /// Тип продкута
        /// </summary>
        public ProductType ProductType
        {
            get { return productType; }
            protected set { productType = value; }
        }

        /// <summary>
        /// Серийный номер
        /// </summary>
        public string SerialNumber
        {
            get { return serialNumber; }
            protected set { serialNumber = value; }
        }

        /// <summary>
        /// Состояние лицензии
        /// </summary>
        public LicenseState State
        {
            get { return state; }
            protected set { state = value; }
        }

        /// <summary>
        /// Дополнительная информация
        /// </summary>
        public IReadOnlyList<string> AdditionalInfo
        {
            // Returns a read-only wrapper over the live list, so messages added later by a parse
            // show through it.
            get { return additionalInfo.AsReadOnly(); }
        }

        /// <summary>
        /// Максимальное число подключений по количеству пользователей
        /// </summary>
        public int MaxUsersNumber
        {
            get { return maxUsersNumber; }
            protected set { maxUsersNumber = value; }
        }

        /// <summary>
        /// Название компании
        /// </summary>
        public string CompanyName
        {
            get { return organization; }
            protected set { organization = value; }
        }

        /// <summary>
        /// Версия продукта
        /// </summary>
        public string VersionInfo
        {
            get
            {
                // Plain "major.minor" text; GetVersionInfo gives the resource-formatted variant of
                // the same two numbers.
                return string.Format("{0}.{1}", versionMajor, versionMinor);
            }
        }

        /// <summary>
        /// Период продления
        /// </summary>
        public uint SubscriptionPeriod
        {
            get { return subscriptionPeriod; }
            private set { subscriptionPeriod = value; }
        }

        #endregion Свойства

        #region Методы

        /// <summary>
        /// Попытаться разобрать и проверить лицензию
        /// </summary>
        /// <param name="serial"> Серийник лицензии </param>
        /// <param name="company">Организация</param>
        /// <param name="licenseInfo">Возвращаемый объект</param>
        public static bool TryParseAndVerifyLicense(string serial, string company, out T licenseInfo)
        {
            // The instance is created before any check, so the out value is never null, even when
            // the method returns false.
            licenseInfo = Create();
            try
            {
                if (string.IsNullOrEmpty(serial))
                {
                    // An empty serial is reported as Unknown with a message and no exception,
                    // which sets it apart from a serial that fails parsing.
                    licenseInfo.state = LicenseState.Unknown;
                    licenseInfo.additionalInfo.Add(Resources.ErrMsgLicenseIsNullOrEmpty);
                    return false;
                }

                licenseInfo.ParseAndVerifyLicense(serial, company);
                return true;
            }
            catch (Exception e)
            {
                // ORs NotVerified into whatever state the parse had reached before throwing, for
                // example Broken after a bad product code or NotVerified after a checksum
                // mismatch.
                licenseInfo.state |= LicenseState.NotVerified;

                // Walks the InnerException chain, outermost first, adding one message per level to
                // additionalInfo.
                for (; e != null; e = e.InnerException)
                {
                    licenseInfo.additionalInfo.Add(e.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// Попытаться разобрать и проверить лицензию
        /// </summary>
        /// <param name="serial">Серийный номер</param>
        /// <param name="company">Название компании</param>
        /// <param name="installDateEncoded">Дата установки лицензии (с ограничением срока действия)</param>
        /// <param name="licenseInfo">Возвращаемый объект</param>
        public static bool TryParseAndVerifyLicense(string serial, string company, string installDateEncoded, out T licenseInfo)
        {
            // Same flow as the two-argument overload, but the parse also needs the encoded install
            // date used by time-bound licenses.
            licenseInfo = Create();
            try
            {
                if (string.IsNullOrEmpty(serial))
                {
                    licenseInfo.state = LicenseState.Unknown;
                    licenseInfo.additionalInfo.Add(Resources.ErrMsgLicenseIsNullOrEmpty);
                    return false;
                }

                // A null installDateEncoded fails inside ReadAndVerifyInstallDate when its Length
                // is read, and that failure lands in the catch below.
                licenseInfo.ParseAndVerifyLicense(serial, company, installDateEncoded);
                return true;
            }
            catch (Exception e)
            {
                licenseInfo.state |= LicenseState.NotVerified;

                for (; e != null; e = e.InnerException)
                {
                    licenseInfo.additionalInfo.Add(e.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// Лицензия в неопределенном состоянии
        /// </summary>
        public static T UnknownLicense
        {
            get
            {
                // Each read of this property builds a new instance, so callers never share or
                // mutate one common unknown license.
                T unknownLicense = Create();
                unknownLicense.state = LicenseState.Unknown;
                unknownLicense.additionalInfo.Add(Resources.ErrMsgLicenseIsNullOrEmpty);
                return unknownLicense;
            }
        }
        /// <summary>
        /// Получить информацию о версии через строку
        /// </summary>
        public string GetVersionInfo()
        {
            return string.Format(Resources.LicInfoVersionFormat, versionMajor, versionMinor);
        }

        /// <summary>
        /// Вывести дополнительную информацию
        /// </summary>
        public string GetAdditionalInfo()
        {
            // Messages are joined with no separator between them.
            StringBuilder strBulder = new StringBuilder();
            foreach (string message in additionalInfo)
            {
                strBulder.Append(message);
            }
            return strBulder.ToString();
        }

        /// <summary>
        /// Получить информацию о дате истечения лицензии
        /// </summary>
        public string GetExpirationInfo()
        {
            // DateTime.MaxValue is the marker for a license that never expires and is shown as
            // unlimited instead of a date.
            return string.Format(Resources.LicInfoExpDateFormat, expireDate == DateTime.MaxValue ? "Неограничен" : expireDate.ToShortDateString());
        }

        /// <summary>
        /// Вывести информацию о серийном номере
        /// </summary>
        public string GetSerialNumberInfo()
        {
            return string.Format(Resources.LicInfoSerialNumberFormat, serialNumber);
        }

        /// <summary>
        /// Вывести информацию о организации которой выдана лицензия
        /// </summary>
        public string GetOrganizationInfo()
        {
            return string.Format(Resources.LicInfoOrganizationFormat, organization);
        }

        /// <summary>
        /// Закодировать дату установки с контрольной суммой
        /// </summary>
        /// <param name="dateToEncode"> Дата установки </param>
        protected string EncodeInstallDate(DateTime dateToEncode)
        {
            // The format yields six digit characters: day, month, two-digit year.
            string dateString = dateToEncode.ToString("ddMMyy");

            byte[] dateStringBytes = Encoding.ASCII.GetBytes(dateString);

            for (int i = 0; i < dateStringBytes.Length; i++)
            {
                // Shifts each ASCII digit up by 10, so '0' (48) becomes 58 and '9' (57) becomes
                // 67; ReadAndVerifyInstallDate subtracts the same 10.
                dateStringBytes[i] += 10;
            }

            string encodedInstallDate = Encoding.ASCII.GetString(dateStringBytes);

            // Data length 38 with hash length 32 means only the first 6 characters are hashed and
            // 32 check symbols are produced, giving the 38-character result that
            // ReadAndVerifyInstallDate splits as 6 + 32.
            string checksumm = MakeHash(encodedInstallDate, string.Empty, 38, 32);

            return encodedInstallDate + checksumm;
        }

        /// <summary>
        /// Создание хэш
        /// </summary>
        private string MakeHash(string data, string company, int dataLength, int hashLength)
        {
            // Layout is 4 salt bytes, the UTF-16 of the first dataLength - hashLength characters
            // of data, the UTF-16 of company, then 4 more salt bytes; for the install date that is
            // 4 + 12 + 0 + 4 = 20 bytes.
            byte[] bytesToHash = new byte[8 + (dataLength - hashLength) * 2 + company.Length * 2];

            Encoding.Unicode.GetBytes(data, 0, dataLength - hashLength, bytesToHash, 4);
            Encoding.Unicode.GetBytes(company, 0, company.Length, bytesToHash, 4 + (dataLength - hashLength) * 2);

            int[] SecretNumbers = this.SecretNumbers;
            // BlockCopy offsets are in bytes, so the front salt is SecretNumbers[0] and the tail
            // salt, taken from byte offset 4, is SecretNumbers[1].
            Buffer.BlockCopy(SecretNumbers, 0, bytesToHash, 0, 4);
            Buffer.BlockCopy(SecretNumbers, 4, bytesToHash, bytesToHash.Length - 4, 4);

            byte[] hashBytes = null;
            using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
            {
                sha1.Initialize();
                hashBytes = sha1.ComputeHash(bytesToHash);
            }

            string serialHashString = string.Empty;

            // Each output symbol takes 5 consecutive hash bits, least significant first; symbol 3,
            // for example, uses bits 15 to 19, which span bytes 1 and 2. 32 symbols use all 160
            // SHA-1 bits, so hashLength cannot go above 32 without reading past the hash.
            for (int i = 0; i < hashLength; ++i)
            {
                byte b = 0;
                byte cv = 1;

                for (int j = 0; j < 5; ++j)
                {
                    int byteIdx = (i * 5 + j) / 8;
                    int bitIdx = (i * 5 + j) % 8;

                    b += (byte)(cv * ((hashBytes[byteIdx] >> bitIdx) & 1));

                    cv *= 2;
                }

                // b is always in 0..31, a valid index into the 32-character alphabet.
                serialHashString += alphabet[b];
            }
            return serialHashString;
        }

        /// <summary>
        /// Разобрать и проверить лицензию без ограничений по дате установки
        /// </summary>
        /// <param name="serial"> Серийный номер </param>
        /// <param name="organization"> Название организации </param>
        protected virtual void ParseAndVerifyLicense(string serial, string organization)
        {
            // A null organization is treated as empty, which adds no company bytes to the
            // checksum.
            this.organization = organization ?? string.Empty;

            // Broken is set up front so any throw before the final steps leaves the license
            // Broken.
            state = LicenseState.Broken;

            serialNumber = NormalizeSerialNumber(serial);

            // The first two characters are the product code; an unmapped code throws before any
            // decoding.
            string prodString = serialNumber.Substring(0, 2);

            if (!ProductCodeToProductType.ContainsKey(prodString))
            {
                throw new LicenseException(serial, Resources.ErrMsgLicenseInvalidProductCode);
            }
            productType = ProductCodeToProductType[prodString];

            byte[] decodedSerialBytes;

            // Only the first 17 characters are decoded; the last 8 are the checksum checked below.
            DecodeSerial(serialNumber, out decodedSerialBytes);

            // Symbols 9 to 11 form a 15-bit number scaled by 100; symbols 0, 1, 2 give (1 << 5) +
            // 2 = 34, so 3400 users. Zero means no limit and is stored as int.MaxValue.
            int maximumUsersNumber = DecodeSymbols(decodedSerialBytes, 9, 3) * 100;
            MaxUsersNumber = (maximumUsersNumber == 0 ? int.MaxValue : maximumUsersNumber);

            // The checksum covers the first 17 characters plus the organization, so the same
            // serial checked against a different company name fails here.
            if (!VerifySerialCheckSumm(serialNumber, this.organization))
            {
                state = LicenseState.NotVerified;
                throw new LicenseException(serialNumber, Resources.ErrMsgLicenseInvalidCompanyNameOrLicense);
            }

            // Each version part is one symbol, so it lies in 0..31.
            versionMajor = decodedSerialBytes[2];
            versionMinor = decodedSerialBytes[3];

            // Symbol 6 selects the license kind; only 1, 2 and 4 are accepted here, and any other
            // value throws with the state left Broken.
            int typeNum = decodedSerialBytes[6];

            if (typeNum == 1)
            {
                if (productType == ProductType.AdditionalServer)
                {
                    licenseType = LicenseType.AdditionalServer;
                }
                else
                {
                    licenseType = LicenseType.Standard;
                    if (productType == ProductType.IdentityService)
                    {
                        licenseType = LicenseType.Subscription;
                        // For IdentityService type-1 licenses, symbols 7 and 8 form a 10-bit
                        // period; zero falls back to Standard, anything else makes a Subscription
                        // with that period.
                        int number = DecodeSymbols(decodedSerialBytes, 7, 2);

                        if (number == 0)
                        {
                            licenseType = LicenseType.Standard;
                        }
                        else
                        {
                            licenseType = LicenseType.Subscription;
                            subscriptionPeriod = (uint)number;
                        }
                    }
                }
            }
            else if (typeNum == 2)
            {
                licenseType = LicenseType.Enlargment;
            }
            else if (typeNum == 4)
            {
                if (productType == ProductType.AdditionalServer)
                {
                    licenseType = LicenseType.AdditionalServer;
                }
                else
                {
                    licenseType = LicenseType.TimeLimited;
                }
            }
            else
            {
                throw new LicenseException(serial, string.Format("Неизвестный тип лицензии [{0}].", typeNum));
            }

            // Only type 4 carries an expiry date in the serial; the other kinds get
            // DateTime.MaxValue, meaning no expiry.
            expireDate = GetExpirationDate(decodedSerialBytes);

            state = LicenseState.Verified;

            // Compared against local time; a type-4 serial whose date symbols are all zero gets
            // MinValue and so always ends up Expired.
            if (ExpireDate < DateTime.Now)
            {
                state = LicenseState.Expired;
                additionalInfo.Add(Resources.ErrMsgLicenseExpired);
            }
        }

        /// <summary>
        /// Попытаться разобрать и проверить лицензию с ограничением даты действия
        /// </summary>
        /// <param name="serial"> Серийный номер </param>
        /// <param name="organization"> Название организации </param>
        /// <param name="installDateEncoded"> Дата установки лицензии </param>
        protected virtual void ParseAndVerifyLicense(string serial, string organization, string installDateEncoded)
        {
            this.organization = organization ?? string.Empty;

            // Stored before any validation, so the value is kept even when parsing fails.
            this.installDateEncoded = installDateEncoded;


            if (String.IsNullOrEmpty(serial))
            {
                throw new LicenseException(Resources.ErrMsgLicenseIsNullOrEmpty);
            }

            // Same normalization as NormalizeSerialNumber: outer whitespace trimmed, dashes
            // removed, 25 characters required.
            serialNumber = serial.Trim().Replace("-", string.Empty);

            state = LicenseState.Broken;

            if (serialNumber.Length != serialLength)
            {
                throw new LicenseException(serial, Resources.ErrMsgLicenseInvalidLength);
            }

            string prodString = serialNumber.Substring(0, 2);

            if (!ProductCodeToProductType.ContainsKey(prodString))
            {
                throw new LicenseException(serial, Resources.ErrMsgLicenseInvalidProductCode);
            }
            productType = ProductCodeToProductType[prodString];

            byte[] decodedSerialBytes;

            DecodeSerial(serialNumber, out decodedSerialBytes);

            int typeNum = decodedSerialBytes[6];

            // The enum value is symbol 6 modulo 3, so 3 gives 0 and 4 gives 1; when the result is
            // LicenseType.Standard the checksum is computed without the organization, otherwise
            // with it.
            licenseType = (LicenseType)(typeNum % 3);
            string companyNameForATask = (licenseType == LicenseType.Standard ? string.Empty : this.organization);

            if (!VerifySerialCheckSumm(serialNumber, companyNameForATask))
            {
                state = LicenseState.NotVerified;
                throw new LicenseException(serialNumber, Resources.ErrMsgLicenseInvalidCompanyNameOrLicense);
            }

            versionMajor = decodedSerialBytes[2];
            versionMinor = decodedSerialBytes[3];

            // Symbol values 3 and above carry the expiry date in the serial: symbols 12 to 14 are
            // year offset from 2006, month and day. Out-of-range month or day values make the
            // DateTime constructor throw.
            if (typeNum >= 3)
            {
                int year = (int)decodedSerialBytes[12];
                int month = (int)decodedSerialBytes[13];
                int day = (int)decodedSerialBytes[14];

                expireDate = DateTime.MinValue;

                // All three symbols zero leaves expireDate at MinValue, which the check at the end
                // reports as Expired.
                if((day + month + year) > 0)
                    expireDate = new DateTime( year + 2006, month, day);
            }
            else
            {
                // Symbols 7 and 8 give a 10-bit month count, counted from the install date.
                int monthsNumber = DecodeSymbols(decodedSerialBytes, 7, 2);

                installDate = DateTime.MinValue;
                installDate = ReadAndVerifyInstallDate(installDateEncoded);

                // With an unreadable install date, expireDate keeps its initial MinValue on a
                // fresh instance, so the final checks mark such a license first Broken and then
                // Expired, with both messages added.
                if (installDate != DateTime.MaxValue)
                {
                    // A month count of 12, for example, expires twelve months after installation;
                    // zero means no expiry.
                    expireDate = (monthsNumber > 0 ? installDate.AddMonths(monthsNumber) : DateTime.MaxValue);
                }
            }

            state = LicenseState.Verified;

            // These checks run in order, so Expired overrides the Broken set for a missing install
            // date when both apply.
            if (InstallDate == DateTime.MaxValue)
            {
                state = LicenseState.Broken;
                additionalInfo.Add(Resources.ErrMsgLicenseInstallDateNotSet);
            }

            if (ExpireDate < DateTime.Now)
            {
                state = LicenseState.Expired;
                additionalInfo.Add(Resources.ErrMsgLicenseExpired);
            }
        }

        /// <summary>
        /// Декодировать серийный номер
        /// </summary>
        protected static void DecodeSerial(string serial, out byte[] data)
        {
            // Needs at least 17 characters; each becomes its alphabet index 0..31. An unknown
            // character throws InvalidDataException, which the Try methods also catch.
            data = new byte[17];
            for (int i = 0; i < data.Length; ++i)
            {
                if (!alphabet.Contains(serial[i]))
                {
                    throw new InvalidDataException(string.Format(Resources.ErrMsgLicenseInvalidChar, serial));
                }

                data[i] = (byte)alphabet.IndexOf(serial[i]);
            }
        }

        /// <summary>
        /// Нормализовать серийный номер
        /// </summary>
        /// <param name="serialNumber"> Серийный номер </param>
        /// <returns> Нормализованный серийный номер </returns>
        protected static string NormalizeSerialNumber(string serialNumber)
        {
            if (string.IsNullOrEmpty(serialNumber))
            {
                throw new LicenseException(Resources.ErrMsgLicenseIsNullOrEmpty);
            }

            // Trim strips only outer whitespace; a dashed serial of five 5-character groups is 29
            // characters and becomes 25 here, while inner spaces remain and fail the length check.
            string localSerial = serialNumber.Trim().Replace("-", string.Empty);

            if (localSerial.Length != serialLength)
            {
                throw new LicenseException(serialNumber, Resources.ErrMsgLicenseInvalidLength);
            }

            return localSerial;
        }

        /// <summary>
        /// Decode numeric part of serial number.
        /// </summary>
        /// <param name="data"> Закодированная часть последовательного номера. </param>
        /// <param name="start"> Starting index in the specified array.</param>
        /// <param name="count"> Decoded symbols count. </param>
        protected int DecodeSymbols(byte[] data, int start, int count)
        {
            // Because of >= the window must end before the last element, so with 17 values a
            // window reaching index 16 throws.
            if (start >= data.Length || start + count >= data.Length)
            {
                throw new IndexOutOfRangeException();
            }

            // Symbols are read big-endian, 5 bits each: values 1 and 2 give (1 << 5) + 2 = 34.
            int result = 0;
            for (int i = 0; i < count; ++i)
            {
                result <<= 5;
                result += data[start + i];
            }

            return result;
        }

        /// <summary>
        /// Проверить контрольную сумму правильности строки данных
        /// </summary>
        /// <param name="data">Данные</param>
        /// <param name="seed">Дополнительное значение для генерации контрольной суммы</param>
        /// <param name="hashLength">Длина контрольной суммы</param>
        /// <returns>
        /// true - в случае успеха, иначе - false
        /// </returns>
        protected bool VerifyDataCheckSumm(string data, string seed, int hashLength)
        {
            int dataLength = data.Length;
            // Data no longer than the checksum has nothing to hash and fails without hashing.
            if (dataLength - hashLength <= 0)
                return false;
            // Same salt, data and seed layout as MakeHash, so a string MakeHash produced with that
            // seed verifies here.
            byte[] hashBytesList = new byte[8 + (dataLength - hashLength) * 2 + seed.Length * 2];

            Encoding.Unicode.GetBytes(data, 0, dataLength - hashLength, hashBytesList, 4);
            Encoding.Unicode.GetBytes(seed, 0, seed.Length, hashBytesList, 4 + (dataLength - hashLength) * 2);

            int[] SecretNumbers = (int[])this.SecretNumbers.Clone();
            Buffer.BlockCopy(SecretNumbers, 0, hashBytesList, 0, 4);
            Buffer.BlockCopy(SecretNumbers, 4, hashBytesList, hashBytesList.Length - 4, 4);

            // Floor division, so hashLength * 5 must be a multiple of 8 (8 symbols give 5 bytes,
            // 32 give 20), otherwise the packing loop writes past the array.
            byte[] hashStringBytes = new byte[(hashLength * 5) / 8];
            for (int i = 0; i < hashLength; ++i)
            {
                // A character outside the alphabet gives IndexOf -1, cast to 255, whose low five
                // bits are all ones.
                byte b = (byte)alphabet.IndexOf(data[i + data.Length - hashLength]);

                for (int j = 0; j < 5; ++j)
                {
                    int byteIdx = (i * 5 + j) / 8;
                    int bitIdx = (i * 5 + j) % 8;

                    hashStringBytes[byteIdx] &= (byte)~(1 << bitIdx);

                    // Packs the symbol's 5 bits back into bytes in the same
                    // least-significant-first order MakeHash used to unpack them.
                    hashStringBytes[byteIdx] |= (byte)(((b >> j) & 1) << bitIdx);
                }
            }

            using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
            {
                sha1.Initialize();
                byte[] hashBytes = sha1.ComputeHash(hashBytesList);
                // Truncates the 20-byte SHA-1 to the packed length, so only that prefix of the
                // hash is compared.
                Array.Resize(ref hashBytes, hashStringBytes.Length);
                if (!hashBytes.SequenceEqual(hashStringBytes))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Прочитать закодированную дату установки и проверить контрольную сумму
        /// </summary>
        /// <param name="installDate">Дата установки</param>
        protected DateTime ReadAndVerifyInstallDate(string installDate)
        {
           // Treats the first 6 characters as data and the rest as checksum; strings of 6 or fewer
           // characters fail and yield DateTime.MaxValue, which callers read as no valid install
           // date.
           if (!VerifyDataCheckSumm(installDate, string.Empty, installDate.Length - 6))
           {
                return DateTime.MaxValue;
            }

            installDate = installDate.Substring(0, 6);

            byte[] dateStringBytes = Encoding.Default.GetBytes(installDate);

            byte[] decodedDateBytes = new byte[dateStringBytes.Length];

            for (int i = 0; i < dateStringBytes.Length; ++i)
            {
                // Undoes the +10 shift applied in EncodeInstallDate.
                decodedDateBytes[i] = (byte)(dateStringBytes[i] - 10);
            }

            string decodedDateString = Encoding.Default.GetString(decodedDateBytes);

            // Splits "ddMMyy" into day, month and year; a non-digit character makes int.Parse
            // throw.
            int[] decodedDate = Enumerable.Range(0, 3).Select(i => int.Parse(decodedDateString.Substring(i * 2, 2))).ToArray();

            // Two-digit years are taken as 2000 plus the value.
            return new DateTime(decodedDate[2] + 2000, decodedDate[1], decodedDate[0]);
        }

        /// <summary>
        /// Проверить контрольную сумму серийного номера лицензии
        /// </summary>
        /// <param name="serial"> Серийный номер </param>
        /// <param name="company"> Название компании </param>
        protected virtual bool VerifySerialCheckSumm(string serial, string company)
        {
            // The last 8 symbols of the 25-character serial are the checksum of the first 17 plus
            // the company; 8 symbols pack into 5 bytes.
            return VerifyDataCheckSumm(serial, company, 8);
        }

        /// <summary>
        /// Получить дату истечения действия лицензии
        /// </summary>
        protected DateTime GetExpirationDate(byte[] data)
        {
            DateTime dt = DateTime.MinValue;
            // Only symbol value 4 carries a date here; other types get MaxValue, meaning no
            // expiry.
            if (data[6] == 4)
            {
                int year = (int)data[12];
                int month = (int)data[13];
                int day = (int)data[14];

                // All-zero date symbols leave MinValue, which later counts as expired; non-zero
                // values use a 2006 base year.
                if((day + month + year) > 0)
                    dt = new DateTime(year + 2006, month, day);
            }
            else
            {
                dt = DateTime.MaxValue;
            }

            return dt;
        }
        #endregion Методы
    }
}
