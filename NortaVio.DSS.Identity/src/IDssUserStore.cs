using Microsoft.AspNet.Identity;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Adds a synchronous FindById to the ASP.NET Identity user store.
    /// </summary>
    public interface IDssUserStore<TUser> : IUserStore<TUser>
        where TUser : class, IDssUser
    {
        /// <summary>
        /// Find a user by id
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        new TUser FindById(string userId);
    }
}
