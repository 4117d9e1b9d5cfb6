namespace NortaVio.DSS.Identity.Extensions
{
    using NortaVio.DSS.Identity.Helpers;
    using NortaVio.DSS.Common.Utils.Extensions;
    using NortaVio.DSS.Identity.Managers;
    using Microsoft.AspNet.Identity;
    using System;

    /// <summary>
    /// Методы расширения для IdentityProviderManager
    /// </summary>
    public static class IdentityProviderManagerExtensions
    {
        /// <summary>
        /// Создает провайдер аутентификации
        /// </summary>
        /// <typeparam name="TIdentityProvider">Тип провайдера аутентификации</typeparam>
        /// <param name="manager">Менеджер IdentityProvider</param>
        /// <param name="provider">Провайдер аутентификации</param>
        /// <returns></returns>
        public static IdentityResult Create<TIdentityProvider>(this IdentityProviderManager<TIdentityProvider> manager,
                                                               TIdentityProvider provider) where TIdentityProvider : class, IIdentityProvider
        {
            // Throws ArgumentNullException at once if the manager is null, before any async work
            // starts.
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // The provider is passed as given, and CreateAsync applies its own rules to it.
            return AsyncHelper.RunSync(() => manager.CreateAsync(provider));
        }

        /// <summary>
        /// Обновляет провайдер аутентификации
        /// </summary>
        /// <typeparam name="TIdentityProvider">Тип провайдера аутентификации</typeparam>
        /// <param name="manager">Менеджер IdentityProvider</param>
        /// <param name="provider">Провайдер аутентификации</param>
        /// <returns></returns>
        public static IdentityResult Update<TIdentityProvider>(this IdentityProviderManager<TIdentityProvider> manager,
                                                               TIdentityProvider provider) where TIdentityProvider : class, IIdentityProvider
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // UpdateAsync receives the provider object and reports failure in the IdentityResult.
            return AsyncHelper.RunSync(() => manager.UpdateAsync(provider));
        }

        /// <summary>
        /// Удаляет провайдер аутентификации
        /// </summary>
        /// <typeparam name="TIdentityProvider">Тип провайдера аутентификации</typeparam>
        /// <param name="manager">Менеджер IdentityProvider</param>
        /// <param name="provider">Провайдер аутентификации</param>
        /// <returns></returns>
        public static IdentityResult Delete<TIdentityProvider>(this IdentityProviderManager<TIdentityProvider> manager,
                                                               TIdentityProvider provider) where TIdentityProvider : class, IIdentityProvider
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Deletion is keyed on the provider object passed in.
            return AsyncHelper.RunSync(() => manager.DeleteAsync(provider));
        }

        /// <summary>
        /// Добавляет пометку провайдера с аутентификацией и пользователем
        /// </summary>
        /// <param name="manager">Менеджер IdentityProvider</param>
        /// <param name="providerId">Идентификатор провайдер аутентификации</param>
        /// <param name="trustIdentifier">Пометка провайдера с аутентификацией и пользователем</param>
        /// <returns></returns>
        public static IdentityResult AddTrustIdentifier<TIdentityProvider>(this IdentityProviderManager<TIdentityProvider> manager,
                                                                       int providerId,
                                                                       string trustIdentifier) where TIdentityProvider : class, IIdentityProvider
        {
            // Same null rule as the other wrappers; providerId and trustIdentifier are not checked
            // here.
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Adds a single identifier to the provider with the given id.
            return AsyncHelper.RunSync(() => manager.AddTrustIdentifierAsync(providerId, trustIdentifier));
        }

        /// <summary>
        /// Задает пометку провайдера с аутентификацией и пользователем
        /// </summary>
        /// <param name="manager">Менеджер IdentityProvider</param>
        /// <param name="providerId">Идентификатор провайдер аутентификации</param>
        /// <param name="trustIdentifiers">Пометка провайдера с аутентификацией и пользователем</param>
        /// <returns></returns>
        public static IdentityResult SetTrustIdentifier<TIdentityProvider>(this IdentityProviderManager<TIdentityProvider> manager,
                                                                       int providerId,
                                                                       string[] trustIdentifiers) where TIdentityProvider : class, IIdentityProvider
        {
            // SetTrustIdentifier takes an array and, unlike Add, hands the whole set to
            // SetTrustIdentifierAsync.
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // What a null or empty array means is decided by SetTrustIdentifierAsync.
            return AsyncHelper.RunSync(() => manager.SetTrustIdentifierAsync(providerId, trustIdentifiers));
        }

        /// <summary>
        /// Удаляет пометку провайдера с аутентификацией и пользователем
        /// </summary>
        /// <param name="manager">Менеджер IdentityProvider</param>
        /// <param name="providerId">Идентификатор провайдер аутентификации</param>
        /// <param name="trustIdentifier">Пометка провайдера с аутентификацией и пользователем</param>
        /// <returns></returns>
        public static IdentityResult RemoveTrustIdentifier<TIdentityProvider>(this IdentityProviderManager<TIdentityProvider> manager,
                                                                          int providerId,
                                                                          string trustIdentifier) where TIdentityProvider : class, IIdentityProvider
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Removes one identifier from the provider with the given id.
            return AsyncHelper.RunSync(() => manager.RemoveTrustIdentifierAsync(providerId, trustIdentifier));
        }

        /// <summary>
        /// Возвращает провайдер с аутентификацией по trustIdentifier
        /// </summary>
        /// <param name="manager">Менеджер IdentityProvider</param>
        /// <param name="trustIdentifier">Пометка провайдера аутентификации</param>
        /// <returns></returns>
        public static TIdentityProvider FindByTrustIdentifier<TIdentityProvider>(this IdentityProviderManager<TIdentityProvider> manager,
                                                                          string trustIdentifier) where TIdentityProvider : class, IIdentityProvider
        {
            // The lookup runs by identifier across providers, so no provider id is needed.
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // What comes back when nothing matches is decided by FindByTrustIdentifierAsync.
            return AsyncHelper.RunSync(() => manager.FindByTrustIdentifierAsync(trustIdentifier));
        }
    }
}
