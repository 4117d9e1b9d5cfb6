/*
 * OAuth grant flows a Client may allow. The Client constructor starts its list with
 * AuthorizationCode only.
 */
namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Enums
{
    public enum Flows
    {
        AuthorizationCode,

        Implicit,

        Hybrid,

        ClientCredentials,

        ResourceOwner,

        Custom,

        AuthorizationCodeWithProofKey, 

        HybridWithProofKey,

        TokenExchange,

        MyDssAssertion,

        RefreshToken,
    }
}
