namespace NortaVio.DSS.Identity.Extensions
{
    using NortaVio.DSS.Identity.Helpers;
    using NortaVio.DSS.Common.Utils.Extensions;
    using NortaVio.DSS.Identity.Managers;
    using Microsoft.AspNet.Identity;
    using System;

    /// <summary>
    /// Методы расширения для менеджера лицензий
    /// </summary>
    public static class LicenseManagerExtensions
    {
        /// <summary>
        /// Создает лицензию
        /// </summary>
        /// <typeparam name="TUser">Тип пользователя</typeparam>
        /// <typeparam name="TAuthnMethod">Тип метода аутентификации</typeparam>
        /// <typeparam name="TLicense">Тип лицензии</typeparam>
        /// <typeparam name="TAuthnToken">Тип методанных об аутентификации с лицензией </typeparam>
        /// <param name="licenseManager">Менеджер лицензий</param>
        /// <param name="license">Лицензия</param>
        /// <returns></returns>
        public static IdentityResult Create<TUser, TAuthnMethod, TLicense, TAuthnToken>(
            this LicenseManager<TUser, TAuthnMethod, TLicense, TAuthnToken> licenseManager,
            TLicense license) where TUser : class, IDssUser where TAuthnMethod : class, IAuthenticationMethod where TLicense : class, ILicense where TAuthnToken : class, IAuthnToken
        {
            // The four type parameters only mirror the manager's generic type; this wrapper uses
            // only TLicense.
            if (licenseManager == null)
            {
                throw new ArgumentNullException(nameof(licenseManager));
            }
            // Blocks until CreateAsync finishes and returns its IdentityResult.
            return AsyncHelper.RunSync(() => licenseManager.CreateAsync(license));
        }

        /// <summary>
        /// Обновляет лицензию
        /// </summary>
        /// <typeparam name="TUser">Тип пользователя</typeparam>
        /// <typeparam name="TAuthnMethod">Тип метода аутентификации</typeparam>
        /// <typeparam name="TLicense">Тип лицензии</typeparam>
        /// <typeparam name="TAuthnToken">Тип методанных об аутентификации с лицензией </typeparam>
        /// <param name="licenseManager">Менеджер лицензий</param>
        /// <param name="license">Лицензия</param>
        /// <returns></returns>
        public static IdentityResult Update<TUser, TAuthnMethod, TLicense, TAuthnToken>(this LicenseManager<TUser, TAuthnMethod, TLicense, TAuthnToken> licenseManager,
            TLicense license) where TUser : class, IDssUser where TAuthnMethod : class, IAuthenticationMethod where TLicense : class, ILicense where TAuthnToken : class, IAuthnToken
        {
            if (licenseManager == null)
            {
                throw new ArgumentNullException(nameof(licenseManager));
            }
            // The license object is passed to UpdateAsync as given.
            return AsyncHelper.RunSync(() => licenseManager.UpdateAsync(license));
        }

        /// <summary>
        /// Удаляет лицензию
        /// </summary>
        /// <typeparam name="TUser">Тип пользователя</typeparam>
        /// <typeparam name="TAuthnMethod">Тип метода аутентификации</typeparam>
        /// <typeparam name="TLicense">Тип лицензии</typeparam>
        /// <typeparam name="TAuthnToken">Тип методанных об аутентификации с лицензией </typeparam>
        /// <param name="licenseManager">Менеджер лицензий</param>
        /// <param name="serialNumber">Лицензия</param>
        /// <returns></returns>
        public static IdentityResult Delete<TUser, TAuthnMethod, TLicense, TAuthnToken>(
            this LicenseManager<TUser, TAuthnMethod, TLicense, TAuthnToken> licenseManager,
            string serialNumber) where TUser : class, IDssUser where TAuthnMethod : class, IAuthenticationMethod where TLicense : class, ILicense where TAuthnToken : class, IAuthnToken
        {
            // Delete takes a serial number, while FindById takes an int id; the two keys are not
            // the same.
            if (licenseManager == null)
            {
                throw new ArgumentNullException(nameof(licenseManager));
            }
            // The serial number is passed through without checks.
            return AsyncHelper.RunSync(() => licenseManager.DeleteAsync(serialNumber));
        }

        /// <summary>
        /// Возвращает лицензию по идентификатору
        /// </summary>
        /// <typeparam name="TUser">Тип пользователя</typeparam>
        /// <typeparam name="TAuthnMethod">Тип метода аутентификации</typeparam>
        /// <typeparam name="TLicense">Тип лицензии</typeparam>
        /// <typeparam name="TAuthnToken">Тип методанных об аутентификации с лицензией </typeparam>
        /// <param name="licenseManager">Менеджер лицензий</param>
        /// <param name="licenseId">Идентификатор лицензии</param>
        /// <returns></returns>
        public static TLicense FindById<TUser, TAuthnMethod, TLicense, TAuthnToken>(
            this LicenseManager<TUser, TAuthnMethod, TLicense, TAuthnToken> licenseManager,
            int licenseId) where TUser : class, IDssUser where TAuthnMethod : class, IAuthenticationMethod where TLicense : class, ILicense where TAuthnToken : class, IAuthnToken
        {
            if (licenseManager == null)
            {
                throw new ArgumentNullException(nameof(licenseManager));
            }
            // What comes back when no license has this id is decided by FindByIdAsync.
            return AsyncHelper.RunSync(() => licenseManager.FindByIdAsync(licenseId));
        }
    }
}
