/*
 * Pairs an authentication token with a token profile.
 */
namespace NortaVio.DSS.Identity
{
    public class UserTokenInfo
    {
        public IAuthnToken Token { get; set; }

        public ITokenProfile Profile { get; set; }
    }
}
