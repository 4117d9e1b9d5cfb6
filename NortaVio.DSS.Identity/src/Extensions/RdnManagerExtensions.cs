namespace NortaVio.DSS.Identity.Extensions
{
    using NortaVio.DSS.Identity.Helpers;
    using NortaVio.DSS.Common.Utils.Extensions;
    using NortaVio.DSS.Identity.Managers;
    using Microsoft.AspNet.Identity;
    using System;

    /// <summary>
    /// Методы расширения для RdnManager
    /// </summary>
    public static class RdnManagerExtensions
    {
        /// <summary>
        /// Создает поле типа данных (Rdn)
        /// </summary>
        /// <typeparam name="TRdn">Тип поле типа данных</typeparam>
        /// <param name="manager">Менеджер управления полей типа данных</param>
        /// <param name="rdn">Поле типа данных</param>
        /// <returns></returns>
        public static IdentityResult Create<TRdn>(this RdnManager<TRdn> manager,
                                                               TRdn rdn) where TRdn : class, IRelativeDistinguishedName
        {
            // Each RdnManager wrapper checks only the manager before it blocks on the async call.
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Creates the RDN type itself, not a user's value for it.
            return AsyncHelper.RunSync(() => manager.CreateAsync(rdn));
        }

        /// <summary>
        /// Обновляет поле типа данных (Rdn)
        /// </summary>
        /// <typeparam name="TRdn">Тип поле типа данных</typeparam>
        /// <param name="manager">Менеджер управления полей типа данных</param>
        /// <param name="rdn">Поле типа данных</param>
        /// <returns></returns>
        public static IdentityResult Update<TRdn>(this RdnManager<TRdn> manager,
                                                               TRdn rdn) where TRdn : class, IRelativeDistinguishedName
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // The result of the update comes back as an IdentityResult.
            return AsyncHelper.RunSync(() => manager.UpdateAsync(rdn));
        }

        /// <summary>
        /// Удаляет поле типа данных (Rdn)
        /// </summary>
        /// <typeparam name="TRdn">Тип поле типа данных</typeparam>
        /// <param name="manager">Менеджер управления полей типа данных</param>
        /// <param name="rdn">Поле типа данных</param>
        /// <returns></returns>
        public static IdentityResult Delete<TRdn>(this RdnManager<TRdn> manager,
                                                               TRdn rdn) where TRdn : class, IRelativeDistinguishedName
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Deletion is keyed on the rdn object passed in.
            return AsyncHelper.RunSync(() => manager.DeleteAsync(rdn));
        }

        /// <summary>
        /// Возвращает поле типа данных (Rdn) по идентификатору
        /// </summary>
        /// <typeparam name="TRdn">Тип поле типа данных</typeparam>
        /// <param name="manager">Менеджер управления полей типа данных</param>
        /// <param name="id">Идентификатор.</param>
        /// <returns></returns>
        public static TRdn FindById<TRdn>(this RdnManager<TRdn> manager,
                                                               int id) where TRdn : class, IRelativeDistinguishedName
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // The id is an int, and the same Id is what AddOrUpdateRdn matches on.
            return AsyncHelper.RunSync(() => manager.FindByIdAsync(id));
        }
    }
}
