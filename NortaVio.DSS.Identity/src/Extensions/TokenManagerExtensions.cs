namespace NortaVio.DSS.Identity.Extensions
{
    using NortaVio.DSS.Identity.Helpers;
    using NortaVio.DSS.Common.Utils.Extensions;
    using NortaVio.DSS.Identity.Managers;
    using Microsoft.AspNet.Identity;
    using System;

    /// <summary>
    /// Методы расширения для AuthTokenManager
    /// </summary>
    public static class TokenManagerExtensions
    {
        /// <summary>
        /// Создает токен
        /// </summary>
        /// <typeparam name="TAuthnToken">Тип токена</typeparam>
        /// <param name="manager">Менеджер токенов</param>
        /// <param name="authnMethod">Токен</param>
        /// <returns></returns>
        public static IdentityResult Create<TAuthnToken>(this AuthTokenManager<TAuthnToken> manager,
                                                               TAuthnToken authnMethod) where TAuthnToken : class, IAuthnToken
        {
            // The parameter is named authnMethod but it holds the token being created.
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Blocks until CreateAsync finishes and returns its IdentityResult.
            return AsyncHelper.RunSync(() => manager.CreateAsync(authnMethod));
        }

        /// <summary>
        /// Обновляет токен
        /// </summary>
        /// <typeparam name="TAuthnToken">Тип токена</typeparam>
        /// <param name="manager">менеджер токенов</param>
        /// <param name="authnMethod">Токен</param>
        /// <returns></returns>
        public static IdentityResult Update<TAuthnToken>(this AuthTokenManager<TAuthnToken> manager,
                                                               TAuthnToken authnMethod) where TAuthnToken : class, IAuthnToken
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // The token object is passed to UpdateAsync as given.
            return AsyncHelper.RunSync(() => manager.UpdateAsync(authnMethod));
        }

        /// <summary>
        /// Удаляет токен
        /// </summary>
        /// <typeparam name="TAuthnToken">Тип токена</typeparam>
        /// <param name="manager">Менеджер токенов</param>
        /// <param name="authnToken">Токен</param>
        /// <returns></returns>
        public static IdentityResult Delete<TAuthnToken>(this AuthTokenManager<TAuthnToken> manager,
                                                               TAuthnToken authnToken) where TAuthnToken : class, IAuthnToken
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Deletion is keyed on the token object passed in.
            return AsyncHelper.RunSync(() => manager.DeleteAsync(authnToken));
        }

        /// <summary>
        /// Возвращает токен по идентификатору
        /// </summary>
        /// <param name="manager">Менеджер токенов</param>
        /// <param name="id">Идентификатор токена</param>
        /// <returns></returns>
        public static TAuthnToken FindById<TAuthnToken>(this AuthTokenManager<TAuthnToken> manager,
                                                               long id) where TAuthnToken : class, IAuthnToken
        {
            // Token ids are long, unlike the int ids used by the other managers.
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // What comes back when no token has this id is decided by FindByIdAsync.
            return AsyncHelper.RunSync(() => manager.FindByIdAsync(id));
        }

        /// <summary>
        /// Возвращает токен по идентификатору пользователя
        /// </summary>
        /// <param name="manager">Менеджер токенов</param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="tokenTypes">Типы токена</param>
        /// <returns></returns>
        public static TAuthnToken FindByUserIdAndTokenType<TAuthnToken>(this AuthTokenManager<TAuthnToken> manager,
                                                                                      string userId, params string[] tokenTypes) where TAuthnToken : class, IAuthnToken
        {
            // params lets callers pass no token types, and an empty array then goes to the
            // manager.
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Returns a single token even when several types are given; which one is decided by
            // FindByUserIdAndTokenTypesAsync.
            return AsyncHelper.RunSync(() => manager.FindByUserIdAndTokenTypesAsync(userId, tokenTypes));
        }

    }
}
