/*
 * Describes a license for the identity service and its authentication methods. Parsing and
 * checksum checks come from the generic base class. Four fixed trial serials bypass both: trial
 * serials skip the checksum, and ParseAndVerifyLicense fills them with built-in values. Real
 * serials go through the base parser, and the character at index 5 then selects the identity
 * method. The instance also tracks the Verified, Replaced and Exceeded state flags and the
 * assigned user count, and it renders a text summary and an IdentityLicenseModel for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace NortaVio.DSS.Common.Utils.License.IdentityService
{
    public class IdentityLicenseInfo : LicenseInfoBase<IdentityLicenseInfo>
    {
        public const string LicensePrefix = "A5";

        public const string TrialSerialCloudCsp = "CloudCSP Trial License";
        public const string TrialSerialSimAuth = "SimAuth Trial License";
        public const string TrialSerialMobileAuth = "myDSS Trial License";
        public const string TrialSerialMyDssAuth = "DSS Client Trial License";

        /// <summary>
        /// Used by VerifySerialCheckSumm so that exact trial serials pass the checksum check
        /// unchanged.
        /// </summary>
        public static readonly IReadOnlyCollection<string> TrialLicenses =
            new List<string>() { TrialSerialCloudCsp, TrialSerialSimAuth, TrialSerialMobileAuth, TrialSerialMyDssAuth }.AsReadOnly();

        private static readonly int[] SecretNumber = { 0, 0 };

        /// <summary>
        /// The base class reads this through ProductCodeToProductType; only this one product code
        /// is accepted.
        /// </summary>
        private static readonly Dictionary<string, ProductType> productCodeToProductType = new Dictionary<string, ProductType>() { { LicensePrefix, ProductType.IdentityService } };

        /// <summary>
        /// Single-character codes read from index 5 of a parsed serial; any other character there
        /// makes ParseAndVerifyLicense throw.
        /// </summary>
        private const string serialCloudCsp = "C";
        private const string serialSimAuth = "M";
        private const string serialMobileAuth = "D";
        private const string serialMyDssAuth = "A";

        private static readonly Dictionary<string, LicenseIdentityMethodTypes> identityCodeToIdentityMethodType = new Dictionary<string, LicenseIdentityMethodTypes>()
        {
            { serialCloudCsp, LicenseIdentityMethodTypes.CloudCsp },
            { serialSimAuth, LicenseIdentityMethodTypes.SimAuth },
            { serialMobileAuth, LicenseIdentityMethodTypes.MobileAuth },
            { serialMyDssAuth, LicenseIdentityMethodTypes.MyDssAuth },
        };

        /// <summary>
        /// Only written by UpdateUsersCountAndCheckFree, and only for limited licenses.
        /// </summary>
        private int usersCount = 0;

        /// <summary>
        /// Private, so instances come only through the static parsing path inherited from the base,
        /// such as the call in the TryParseAndVerifyLicense overload.
        /// </summary>
        private IdentityLicenseInfo()
        {
        }

        protected override int[] SecretNumbers
        {
            get { return SecretNumber; }
        }

        protected override Dictionary<string, ProductType> ProductCodeToProductType
        {
            get { return productCodeToProductType; }
        }

        public LicenseIdentityMethodTypes IdentityMethodType { get; private set; }

        public int? LicenseGroupId { get; set; }

        /// <summary>
        /// Лицензия распространяется и на Сервис Подписи.
        /// </summary>
        public bool SignServerAlsoLicensed { get; set; }

        public int IncidentsCounter { get; set; }

        /// <summary>
        /// Проверена и не замещена другой лицензией.
        /// </summary>
        public bool IsVerifiedState => State.HasFlag(LicenseState.Verified);

        /// <summary>
        /// Число пользователей не ограничено.
        /// </summary>
        public bool IsUsersNumberUnlimited => MaxUsersNumber == int.MaxValue;

        /// <summary>
        /// Помечает лицензию замещённой: она больше не считается проверенной.
        /// </summary>
        public void SetReplacedState()
        {
            // Clears Verified and sets Replaced while keeping other flags, so IsVerifiedState
            // becomes false.
            State = (State & ~LicenseState.Verified) | LicenseState.Replaced;
        }

        public string GetLicenseText()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat(GetSerialNumberInfo() + "\n");
            text.AppendFormat(GetOrganizationInfo() + "\n");
            // A Broken or NotVerified license shows only the reason; expiration, version and notes
            // appear only for the other states.
            if (State.HasFlag(LicenseState.Broken) || State.HasFlag(LicenseState.NotVerified))
            {
                text.Append("Лицензия не действительна.\n");
                text.Append(string.Format("Причина: {0}\n", GetAdditionalInfo()));
            }
            else
            {
                text.AppendFormat(GetExpirationInfo() + "\n");
                text.AppendFormat(GetVersionInfo() + "\n");
                var addInfo = GetAdditionalInfo();
                if (!string.IsNullOrEmpty(addInfo))
                {
                    text.AppendFormat("Примечания: " + addInfo + "\n");
                }
            }

            return text.ToString();
        }

        /// <summary>
        /// LicenseGroupId is assigned only when parsing succeeds; on failure licenseInfo is
        /// whatever the base method put in the out parameter.
        /// </summary>
        public static bool TryParseAndVerifyLicense(string serial, string company, int? licenseGroupId, out IdentityLicenseInfo licenseInfo)
        {
            var result = TryParseAndVerifyLicense(serial, company, out licenseInfo);
            if (result)
            {
                licenseInfo.LicenseGroupId = licenseGroupId;
            }
            return result;
        }

        /// <summary>
        /// ПРОВЕРКА КОНТРОЛЬНОЙ СУММЫ В TRIAL ЛИЦЕНЗИЯХ
        /// </summary>
        protected override bool VerifySerialCheckSumm(string serial, string company)
        {
            //если это trial лицензия, то контрольные суммы трогать не надо
            if (TrialLicenses.Contains(serial))
            {
                return true;
            }

            // Non-trial serials get the checksum check from the base class unchanged.
            return base.VerifySerialCheckSumm(serial, company);
        }

        protected override void ParseAndVerifyLicense(string serial, string organizationName)
        {
            // Exact matches only; a trial serial never reaches the base parser, so it has no
            // product code or checksum requirements.
            if (serial.Equals(TrialSerialCloudCsp) || serial.Equals(TrialSerialSimAuth) || serial.Equals(TrialSerialMobileAuth) || serial.Equals(TrialSerialMyDssAuth))
            {
                InitializeTrialLicenseInfo(serial);
                return;
            }

            base.ParseAndVerifyLicense(serial, organizationName);

            // The method code is read from the serial as stored by the base parser. For example,
            // "M" at index 5 gives SimAuth and "D" gives MobileAuth, while a letter outside the
            // four codes throws LicenseException.
            var methodCode = SerialNumber.Substring(5, 1);
            if (!identityCodeToIdentityMethodType.ContainsKey(methodCode))
            {
                throw new LicenseException(serial, "Введён серийный номер другого продукта.");
            }

            IdentityMethodType = identityCodeToIdentityMethodType[methodCode];
        }

        /// <summary>
        /// An unlimited license returns int.MaxValue. A time-limited one allows as many incidents
        /// as users, and any other type allows a tenth of them, e.g. 50 users give 50 or 5.0.
        /// </summary>
        public double GetMaxAvailableIncidentsCount()
        {
            if (MaxUsersNumber == int.MaxValue)
            {
                return int.MaxValue;
            }

            return LicenseType == LicenseType.TimeLimited ? MaxUsersNumber : (double)MaxUsersNumber * 0.1;
        }

        /// <summary>
        /// For unlimited licenses it returns true without storing the count. Otherwise reaching the
        /// limit sets Exceeded, adds the warning note and returns false. E.g. max 10 with 10
        /// assigned returns false, and a later call with 9 clears the flag and the note.
        /// </summary>
        public bool UpdateUsersCountAndCheckFree(int assignedUsersNumber)
        {
            if (MaxUsersNumber == int.MaxValue)
            {
                return true;
            }

            usersCount = assignedUsersNumber;

            if (usersCount >= MaxUsersNumber)
            {
                State = State | LicenseState.Exceeded;
                additionalInfo.Add("Внимание! Создание новых пользователей невозможно.");
                return false;
            }

            if (State.HasFlag(LicenseState.Exceeded))
            {
                State = State & ~LicenseState.Exceeded;
                additionalInfo.Remove("Внимание! Создание новых пользователей невозможно.");
            }

            return true;
        }

        /// <summary>
        /// Trial licenses never expire, are Starter type at version 1.0 and allow 10 users; State
        /// is overwritten to exactly Verified.
        /// </summary>
        private void InitializeTrialLicenseInfo(string serial)
        {
            switch (serial)
            {
                case TrialSerialCloudCsp:
                    IdentityMethodType = LicenseIdentityMethodTypes.CloudCsp;
                    break;
                case TrialSerialSimAuth:
                    IdentityMethodType = LicenseIdentityMethodTypes.SimAuth;
                    break;
                case TrialSerialMobileAuth:
                    IdentityMethodType = LicenseIdentityMethodTypes.MobileAuth;
                    break;
                case TrialSerialMyDssAuth:
                    IdentityMethodType = LicenseIdentityMethodTypes.MyDssAuth;
                    break;
                default:
                    throw new InvalidOperationException($"Unknown trial license serial [{serial}].");
            }
            SerialNumber = serial;
            ExpireDate = DateTime.MaxValue;
            LicenseType = LicenseType.Starter;
            ProductType = ProductType.IdentityService;
            versionMajor = 1;
            versionMinor = 0;
            State = LicenseState.Verified;
            MaxUsersNumber = 10;
        }

        public override LicenseModel AsInfoModel()
        {
            return AsInfoModel<IdentityLicenseModel>();
        }

        /// <summary>
        /// Base fields come from the base conversion; the identity fields are filled only when
        /// TModel is an IdentityLicenseModel. For example, a Starter license also covering the sign
        /// server shows LicenseType "Starter+". A SubscriptionPeriod of 0 is shown as "not set".
        /// </summary>
        public override TModel AsInfoModel<TModel>()
        {
            TModel original = base.AsInfoModel<TModel>();
            if (original is IdentityLicenseModel)
            {
                IdentityLicenseModel model = original as IdentityLicenseModel;
                model.LicenseType = LicenseType.ToString() + (SignServerAlsoLicensed ? "+" : "");
                model.SignServerAlsoLicensed = SignServerAlsoLicensed;
                model.LicenseeMethod = IdentityMethodType.GetFriendlyId();
                model.LicenseDescription = IdentityMethodType.GetFriendlyDescription();
                model.AvailableActivationsCount = MaxUsersNumber == int.MaxValue ? "not limited" : MaxUsersNumber.ToString();
                model.AvailableIncidentsCount = MaxUsersNumber == int.MaxValue ? "not limited" : GetMaxAvailableIncidentsCount().ToString("F0");
                model.SubscriptionPeriod = SubscriptionPeriod != 0u ? SubscriptionPeriod.ToString() : "not set";
                model.LicenseGroupId = LicenseGroupId?.ToString() ?? "not set";
            }

            return original;
        }
    }
}
