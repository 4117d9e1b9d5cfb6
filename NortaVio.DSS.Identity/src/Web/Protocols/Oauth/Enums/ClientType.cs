/*
 * Classifies OAuth clients as confidential, public or unregistered for Client.Type.
 */
namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Enums
{
    public enum ClientType
    {
        Confidential,

        Public,

        Unregistered
    }
}
