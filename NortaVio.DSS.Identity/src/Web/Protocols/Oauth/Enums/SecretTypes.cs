/*
 * Kinds of client secret used by Secret and SecretValue: shared secret, certificate or none.
 */
namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Enums
{
    public enum SecretTypes
    {
        SharedSecret,
        Certificate,
        None
    }
}
