using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using NortaVio.DSS.Common.Clients.Rest;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Identity.Clients;
using NortaVio.DSS.SignatureServer.Clients;
using NortaVio.DSS.Stubs.SignServer;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.X509;
using Xunit;

namespace NortaVio.DSS.SignatureServer.Client.Tests
{
    /// <summary>
    /// xUnit creates this once for the class through IClassFixture and disposes it after the last
    /// test.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public const string Resource = "urn:nortavio:dss:signserver:SignServer";

        public StandInFixture()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The client pair monitoring/secret and the user pair user/password match the defaults
            // in TokenAsync.
            Server = new SignServerStandIn(new StandInSettings
            {
                Port = port,
                SsResource = Resource,
                Clients = { { "monitoring", "secret" } },
                Users = { { "user", "password" } }
            });
            Server.Start();
        }

        public SignServerStandIn Server { get; }

        public void Dispose() => Server.Dispose();
    }

    public class SignServerClientTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture fixture;

        public SignServerClientTests(StandInFixture fixture) => this.fixture = fixture;

        private async Task<string> TokenAsync(string password = "password", string resource = StandInFixture.Resource)
        {
            using (var sts = new StsClient(new RestClientOptions { BaseAddress = fixture.Server.StsAddress }))
            {
                // The method name is spelled as the client library declares it.
                return await sts.GetAccessTokenForResouceAsync("monitoring", "secret", resource, "user", password);
            }
        }

        /// <summary>
        /// A new client each call; the caller disposes it with using.
        /// </summary>
        private SignServerClient SignServer() => new SignServerClient(new RestClientOptions { BaseAddress = fixture.Server.SsAddress });

        [Fact]
        public async Task Token_policy_certificates_and_a_signature_that_verifies()
        {
            var token = await TokenAsync();
            using (var client = SignServer())
            {
                var policy = await client.GetPolicyAsync(token);
                Assert.True(policy.CAPolicy.Single().Active);
                Assert.Contains(SignatureType.CAdES, policy.AllowedSignatureTypes);

                var certificate = (await client.GetCertificatesAsync(token)).Single();
                // 10240 bytes from Random seeded with 1, so the document is the same on every run.
                var document = new byte[10240];
                new Random(1).NextBytes(document);
                // IsDetached "true" asks for a CAdES signature that does not embed the document.
                var signature = await client.SignDocumentAsync(token, document, SignatureType.CAdES, certificate.ID, string.Empty,
                    new Dictionary<SignatureParams, string> { { SignatureParams.IsDetached, "true" } });

                // Because the signature is detached, the original bytes are passed separately so
                // the signer's digest can be checked.
                var cms = new CmsSignedData(new CmsProcessableByteArray(document), signature);
                var signer = cms.GetSignerInfos().GetSigners().Single();
                // The signer is verified against the certificate decoded from the base64 text the
                // server returned.
                Assert.True(signer.Verify(new X509CertificateParser().ReadCertificate(Convert.FromBase64String(certificate.CertificateBase64))));
            }
        }

        [Fact]
        public async Task Error_statuses_map_to_DssClient_exceptions()
        {
            // A wrong user password gives a bad-request error whose message carries the
            // invalid_grant code.
            var badGrant = await Assert.ThrowsAsync<DssClientBadRequestException>(() => TokenAsync(password: "wrong"));
            Assert.Contains("error: invalid_grant", badGrant.Message);

            // A resource the STS does not know gives invalid_target.
            var otherResource = await Assert.ThrowsAsync<DssClientBadRequestException>(() => TokenAsync(resource: "urn:other"));
            Assert.Contains("error: invalid_target", otherResource.Message);
            var token = await TokenAsync();
            using (var client = SignServer())
            {
                // xUnit's ThrowsAsync matches the exact type, so an unknown token must raise
                // DssClientException itself, not a subclass.
                await Assert.ThrowsAsync<DssClientException>(() => client.GetCertificatesAsync("unknown-token"));
                await Assert.ThrowsAsync<DssClientNotFoundException>(() => client.SignDocumentAsync(token, new byte[] { 1 }, SignatureType.CMS, 99, null));
                // XMLDSig with certificate 1 maps to the service-unavailable exception type.
                var failure = await Assert.ThrowsAsync<DssClientServiceUnavailableBaseException>(
                    () => client.SignDocumentAsync(token, new byte[] { 1 }, SignatureType.XMLDSig, 1, null));
                // The message is expected to carry the server's exception text under the
                // "ExceptionMessage: " label.
                Assert.Contains("ExceptionMessage: ", failure.Message);
            }
        }
    }
}
