using System;
using System.Collections.Generic;
using System.Linq;
using NortaVio.DSS.Common.Utils.License.IdentityService;
using NortaVio.DSS.Common.Utils.License.LiteService;
using NortaVio.DSS.Common.Utils.License.SignatureServer;
using NortaVio.DSS.Common.Utils.License.VerificationService;

namespace NortaVio.DSS.Common.Utils.License
{
    /// <summary>
    /// Picks the license class from the serial and turns the parse outcome into a display result.
    /// </summary>
    public static class LicenseInfoUtils
    {
        /// <summary>
        /// Метод получает экземпляр модели представления, парся и проверяя лицензию.
        /// </summary>
        /// <param name="serial">Серийный номер лицензии.</param>
        /// <param name="company">Компания для которой выдана лицензия.</param>
        /// <param name="installDateEncoded">Дата установки (может быть null).</param>
        /// <returns>Модель представления с информацией о лицензии.</returns>
        public static ParseLicenseResult GetLicenseInfoModel(string serial, string company, string installDateEncoded = null)
        {
            if (!string.IsNullOrEmpty(serial))
            {
                // Spaces and tabs are stripped from the whole serial, not only the ends, before
                // any lookup.
                serial = serial.Trim().Replace(" ", "").Replace("\t", "");
            }
            if (!string.IsNullOrEmpty(company))
            {
                company = company.Trim();
            }

            // Проверка на тестовую лицензию
            if (SignServerLicenseInfo.TrialLicenses.Contains(serial))
                return GetLicenseInfoModel<SignServerLicenseInfo>(serial, company, installDateEncoded);
            // Trial serials are checked before the prefix switch, so a trial key is routed by its
            // list regardless of its first two characters.
            if (LiteLicenseInfo.TrialLicenses.Contains(serial))
                return GetLicenseInfoModel<LiteLicenseInfo>(serial, company, installDateEncoded);
            if (IdentityLicenseInfo.TrialLicenses.Contains(serial))
                return GetLicenseInfoModel<IdentityLicenseInfo>(serial, company, installDateEncoded);

            // Проверка на различные типы лицензий
            switch (serial?.Length >= 2 ? serial.Substring(0, 2) : null)
            {
                // SignatureServer
                case "D5":
                // Both the "D5" and "D1" prefixes are handled as signature server licenses.
                case "D1":
                    return GetLicenseInfoModel<SignServerLicenseInfo>(serial, company, installDateEncoded);
                    
                // LiteServer
                case "L1":
                    return GetLicenseInfoModel<LiteLicenseInfo>(serial, company, installDateEncoded);
                
                // IdentityService
                case "A5":
                    return GetLicenseInfoModel<IdentityLicenseInfo>(serial, company, installDateEncoded);

                // VerificationService
                case VsLicenseInfo.LicensePrefix:
                    // Verification service keys are checked against the current date when no
                    // install date is supplied.
                    return GetLicenseInfoModel<VsLicenseInfo>(serial, company, installDateEncoded, true);

                // Не распознали
                default:
                    // Null or one-character serials also end up here, since no prefix can be taken
                    // from them.
                    return new ParseLicenseResult { 
                        IsError = true,
                        AdditionalInfos = {"Неизвестный тип лицензии"}
                    };
            }
        }

        /// <summary>
        /// Метод получает экземпляр модели представления, парся и проверяя лицензию.
        /// </summary>
        /// <typeparam name="T">Объект лицензии, наследованного от <see cref="LicenseInfoBase{T}"/></typeparam>
        /// <param name="serial">Серийный номер лицензии.</param>
        /// <param name="company">Компания для которой выдана лицензия.</param>
        /// <param name="installDateEncoded">Дата установки (может быть null).</param>
        /// <param name="validateForNow">Установка в <b>false</b> валидирует дату установки, в <b>true</b> используется текущая дата.</param>
        /// <returns>Модель представления с информацией о лицензии.</returns>
        private static ParseLicenseResult GetLicenseInfoModel<T>(string serial, string company, string installDateEncoded = null, bool validateForNow = false)
            where T : LicenseInfoBase<T>
        {
            // An encoded install date takes priority over validateForNow.
            bool result;
            T licenseInstance;

            if (!string.IsNullOrEmpty(installDateEncoded))
            {
                result = LicenseInfoBase<T>.TryParseAndVerifyLicense(serial, company, installDateEncoded, out licenseInstance);
            }
            else if (validateForNow)
            {
                result = LicenseInfoBase<T>.TryParseAndVerifyLicenseByNow(serial, company, out licenseInstance);
            }
            else
            {
                result = LicenseInfoBase<T>.TryParseAndVerifyLicense(serial, company, out licenseInstance);
            }

            // The model is built even when verification fails, so the instance returned through
            // the out parameter is expected to be non-null in both cases.
            var parseLicenseResult = new ParseLicenseResult { LicsenseModel = licenseInstance.AsInfoModel() };
            if (!result)
            {
                parseLicenseResult.IsError = true;
                // Failure details come from the license instance itself.
                parseLicenseResult.AdditionalInfos.AddRange(licenseInstance.AdditionalInfo);
            }

            return parseLicenseResult;
        }
    }
}
