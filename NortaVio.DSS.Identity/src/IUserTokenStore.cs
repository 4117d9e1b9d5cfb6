/*
 * User store extension binding tokens to users. It lists a user's tokens in both forms and sets or
 * creates a binding. It updates dynamic parameters or removes a binding by token serial alone,
 * without a user.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Store for manipulating user token bindings
    /// </summary>
    public interface IUserTokenStore<TUser> : IDssUserStore<TUser> where TUser : class, IDssUser
    {
        Task<IList<UserTokenInfo>> GetTokensAsync(TUser user);
        IList<UserTokenInfo> GetTokens(TUser user);

        Task SetTokenAsync(TUser user, UserTokenInfo info);
        Task CreateTokenAsync(TUser user, UserTokenInfo tokenInfo);
        Task UpdateTokenAsync(string tokenSerial, string dynamicParameters);
        Task RemoveTokenAsync(string tokenSerial);
    }
}
