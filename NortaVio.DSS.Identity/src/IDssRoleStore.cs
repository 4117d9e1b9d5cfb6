/*
 * Extends the ASP.NET Identity role store with a synchronous lookup by role name.
 */
using Microsoft.AspNet.Identity;

namespace NortaVio.DSS.Identity
{
    public interface IDssRoleStore<TRole> : IRoleStore<TRole>
        where TRole : IRole<string>
    {
        TRole FindByName(string roleName);
    }
}
