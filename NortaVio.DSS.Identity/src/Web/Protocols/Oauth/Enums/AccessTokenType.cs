/*
 * The two access token formats a Client can be set to, Jwt or Reference.
 */
namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Enums
{
    public enum AccessTokenType
    {
        Jwt,
        Reference
    }
}
