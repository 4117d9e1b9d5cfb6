/*
 * User store extension that maps users to relative distinguished name values: it finds a user by a
 * set of them or by DN hash, and reads, adds, removes or updates a user's values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    public interface IUserRdnStore<TUser> : IDssUserStore<TUser> where TUser : class, IDssUser
    {
        Task<TUser> FindByRdnsAsync(IEnumerable<UserRdnInfo> userRdns);
        Task<TUser> FindByDnHashAsync(string dnHash);
        Task<IList<UserRdnInfo>> GetRdnsAsync(TUser user);

        Task AddRdnAsync(TUser user, UserRdnInfo rdn);
        Task RemoveRdnAsync(TUser user, UserRdnInfo rdn);
        Task UpdateRdnAsync(TUser user, UserRdnInfo rdn);
    }
}
