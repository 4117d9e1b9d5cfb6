// Stand-in for ASP.NET Identity 2 (Microsoft.AspNet.Identity.Core): claim helpers over IIdentity.
using System;
using System.Security.Claims;
using System.Security.Principal;

namespace Microsoft.AspNet.Identity
{
    public static class IdentityExtensions
    {
        public static string GetUserName(this IIdentity identity)
        {
            if (identity == null) throw new ArgumentNullException(nameof(identity));
            return (identity as ClaimsIdentity)?.FindFirstValue(ClaimTypes.Name) ?? identity.Name;
        }

        public static string GetUserId(this IIdentity identity)
        {
            if (identity == null) throw new ArgumentNullException(nameof(identity));
            return (identity as ClaimsIdentity)?.FindFirstValue(ClaimTypes.NameIdentifier);
        }

        public static string FindFirstValue(this ClaimsIdentity identity, string claimType)
        {
            if (identity == null) throw new ArgumentNullException(nameof(identity));
            return identity.FindFirst(claimType)?.Value;
        }
    }
}
