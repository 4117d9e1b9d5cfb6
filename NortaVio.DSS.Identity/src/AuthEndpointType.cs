/*
 * Protocol of an identity provider's authentication endpoint, as distinct bit values.
 */
namespace NortaVio.DSS.Identity
{
    public enum AuthEndpointType
    {
        WsFederation = 0b001,
        Oidc = 0b010
    }
}
