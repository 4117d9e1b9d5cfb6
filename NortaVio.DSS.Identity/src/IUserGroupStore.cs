/*
 * User store extension for group membership: it reads a user's groups synchronously, and adds,
 * removes, tests or moves membership asynchronously, the move taking the full target group list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    public interface IUserGroupStore<TUser> : IDssUserStore<TUser> where TUser : class, IDssUser
    {
        IList<UserGroupInfo> GetGroups(TUser user);

        Task AddToGroupAsync(TUser user, UserGroupInfo group);
        Task RemoveFromGroupAsync(TUser user, UserGroupInfo group);
        Task<bool> IsInGroupAsync(TUser user, UserGroupInfo group);
        Task MoveToGroupsAsync(TUser user, IEnumerable<UserGroupInfo> groups);
    }
}
