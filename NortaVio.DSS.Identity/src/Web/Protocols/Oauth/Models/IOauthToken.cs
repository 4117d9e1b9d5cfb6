using System.Collections.Generic;
using System.Security.Claims;
using NortaVio.DSS.Identity.Web.Protocols.Oauth.Enums;

namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Models
{
    /// <summary>
    /// Read-only view of an issued OAuth token's content.
    /// </summary>
    public interface IOauthToken
    {
        /// <summary>
        /// Claims that identify the subject, kept apart from OtherClaims.
        /// </summary>
        IEnumerable<Claim> SubjectClaims { get; }
 
        /// <summary>
        /// All the other Claims which constitute the token. 
        /// </summary>
        IEnumerable<Claim> OtherClaims { get; }

        /// <summary>
        /// Access token type.
        /// </summary>
        AccessTokenType AccessTokenType { get; }

        /// <summary>
        /// Authorization grant type.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// The list of targets of the token.
        /// </summary>
        IEnumerable<string> Audiences { get; }

        /// <summary>
        /// Authorized scope of the token.
        /// </summary>
        IEnumerable<string> Scopes { get; }
    }
}
