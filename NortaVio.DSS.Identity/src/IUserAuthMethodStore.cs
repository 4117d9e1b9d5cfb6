/*
 * User store extension that lists a user's authentication methods and adds, updates or removes
 * them; the add, update and remove calls return tasks without the Async suffix.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    public interface IUserAuthMethodStore<TUser> : IDssUserStore<TUser> where TUser : class, IDssUser
    {
        Task<IList<UserAuthnMethodInfo>> GetAuthnMethodsAsync(TUser user);

        Task AddAuthnMethod(TUser user, UserAuthnMethodInfo method);
        Task UpdateAuthnMethod(TUser user, UserAuthnMethodInfo method);
        Task RemoveAuthnMethod(TUser user, UserAuthnMethodInfo method);
    }
}
