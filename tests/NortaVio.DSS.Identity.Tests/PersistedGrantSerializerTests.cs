/*
 * Round-trips a grant through the serializer's JSON conversion, checking that a grant with no
 * ClaimsPrincipal returns with its subject and a null principal.
 */
using System.Security.Claims;
using NortaVio.DSS.Identity.Web.Protocols.Oauth.Store;
using Xunit;

namespace NortaVio.DSS.Identity.Tests
{
    public class PersistedGrantSerializerTests
    {
        public class Grant
        {
            public string Subject { get; set; }
            public ClaimsPrincipal Principal { get; set; }
        }

        [Fact]
        public void TokenWithoutPrincipalIsReadBack()
        {
            var serializer = new PersistedGrantSerializer();
            var grant = serializer.ConvertFromJson<Grant>(serializer.ConvertToJson(new Grant { Subject = "alice" }));
            Assert.Equal("alice", grant.Subject);
            Assert.Null(grant.Principal);
        }
    }
}
