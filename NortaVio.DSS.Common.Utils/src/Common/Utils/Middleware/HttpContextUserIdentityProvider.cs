using System.Security.Claims;
using System.Web;
using NortaVio.DSS.Common.Interfaces;

namespace NortaVio.DSS.Common.Utils.Middleware
{
    /// <inheritdoc cref="IUserIdentityProvider"/>
    public class HttpContextUserIdentityProvider : IUserIdentityProvider
    {
        /// <inheritdoc cref="IUserIdentityProvider.User"/>
        public ClaimsIdentity User => HttpContext.Current.User.Identity as ClaimsIdentity;
    }
}
