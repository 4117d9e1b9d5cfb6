using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using NortaVio.DSS.Identity.Model;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Store for authentication tokens, looked up by numeric id, serial or owner.
    /// </summary>
    public interface IAuthTokenStore<TAuthnToken> : IDisposable where TAuthnToken : class, IAuthnToken
    {
        System.Linq.IQueryable<TAuthnToken> AuthnTokens { get; }

        Task CreateAsync(TAuthnToken authnToken);
        /// <summary>
        /// Creates the token and ties it to the given user.
        /// </summary>
        Task CreateForUserAsync(TAuthnToken authnToken, string userId);

        Task UpdateAsync(TAuthnToken authnToken);

        Task DeleteAsync(TAuthnToken authnToken);

        Task<TAuthnToken> FindByIdAsync(long id);
        Task<TAuthnToken> FindBySerialAsync(string serial);
        TAuthnToken FindBySerial(string serial);

        /// <summary>
        /// Returns one token of any listed type that belongs to the user.
        /// </summary>
        Task<TAuthnToken> FindByUserIdAndTokenTypesAsync(string userId, params string[] tokenTypes);
        TAuthnToken FindByUserIdAndTokenTypes(string userId, params string[] tokenTypes);

        #region Profile binding

        /// <summary>
        /// Удаление всех токенов аутенификаци привязанных к профилю
        /// </summary>
        /// <param name="profileId">Идентификатор профиля</param>
        void DeleteByProfileId(int profileId);

        /// <summary>
        /// Получить токены для профиля
        /// </summary>
        /// <param name="id">Идентификатор профиля</param>
        /// <param name="assignedOnly">Возвращать только привязанные к профилю токены, иначе все токены</param>
        /// <returns>Список токенов аутентификации</returns>
        IList<AuthnToken> FindByProfileId(int id, bool assignedOnly = false);

        #endregion
    }
}
