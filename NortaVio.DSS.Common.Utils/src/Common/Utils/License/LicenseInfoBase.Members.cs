using System;
using System.Collections.Generic;
using System.Globalization;

namespace NortaVio.DSS.Common.Utils.License
{
    /// <summary>
    /// Часть базового класса лицензии, которую задают продукты: секрет контрольной суммы, коды продуктов, модель представления.
    /// </summary>
    public abstract partial class LicenseInfoBase<T>
    {
        /// <summary>
        /// Два числа, которыми обрамляются данные при расчёте контрольной суммы серийного номера.
        /// </summary>
        protected abstract int[] SecretNumbers { get; }

        /// <summary>
        /// Коды продуктов (первые два символа серийного номера) и соответствующие продукты.
        /// </summary>
        protected abstract Dictionary<string, ProductType> ProductCodeToProductType { get; }

        /// <summary>
        /// Разобрать и проверить лицензию, считая датой установки текущую дату.
        /// </summary>
        public static bool TryParseAndVerifyLicenseByNow(string serial, string company, out T licenseInfo)
        {
            return TryParseAndVerifyLicense(serial, company, Create().EncodeInstallDate(DateTime.Now), out licenseInfo);
        }

        /// <summary>
        /// Модель представления лицензии.
        /// </summary>
        public virtual LicenseModel AsInfoModel()
        {
            return AsInfoModel<LicenseModel>();
        }

        /// <summary>
        /// Модель представления лицензии указанного типа.
        /// </summary>
        public virtual TModel AsInfoModel<TModel>() where TModel : LicenseModel, new()
        {
            return new TModel
            {
                ProductType = ProductType,
                ProductVersion = VersionInfo,
                LicenseType = LicenseType.ToString(),
                SerialNumber = SerialNumber,
                CompanyName = CompanyName,
                State = State.ToString(),
                ExpirationDate = ExpireDate == DateTime.MaxValue ? "Неограничен" : ExpireDate.ToString("d", CultureInfo.CurrentCulture),
                MaxUsersNumber = MaxUsersNumber == int.MaxValue ? "Неограничено" : MaxUsersNumber.ToString(CultureInfo.CurrentCulture)
            };
        }
    }
}
