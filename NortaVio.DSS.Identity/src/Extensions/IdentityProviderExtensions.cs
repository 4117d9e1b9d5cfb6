/*
 * Turns an identity provider's stored AuthEndpointSettings string into a typed settings object by
 * creating a new TSettings and letting it deserialize itself.
 */
namespace NortaVio.DSS.Identity.Extensions
{
    using Microsoft.AspNet.Identity;
    using System;

    /// <summary>
    /// Методы расширения для IdentityProvider
    /// </summary>
    public static class IdentityProviderExtensions
    {
        /// <summary>
        /// Возвращает настройки точки аутентификации
        /// </summary>
        /// <typeparam name="TSettings"></typeparam>
        /// <param name="identityProvider">Объект IdentityProvider</param>
        /// <returns></returns>
        public static TSettings GetAuthEndpointSettings<TSettings>(this IIdentityProvider identityProvider) where TSettings : class, IStringSerializableSettings, new()
        {
            if (identityProvider == null)
            {
                throw new ArgumentNullException(nameof(identityProvider));
            }

            // A null string yields null rather than a default-constructed object, so callers must
            // check the result; an empty string still goes to Deserialize.
            if (identityProvider.AuthEndpointSettings != null)
            {
                var settings = new TSettings();
                settings.Deserialize(identityProvider.AuthEndpointSettings);
                return settings;
            }

            return null;
        }
    }

}
