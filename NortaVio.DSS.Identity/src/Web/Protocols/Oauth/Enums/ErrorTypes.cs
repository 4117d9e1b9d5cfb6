/*
 * Separates errors attributed to the client from those attributed to the user.
 */
namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Enums
{
    public enum ErrorTypes
    {
        Client,
        User
    }
}
