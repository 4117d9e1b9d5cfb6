/*
 * Sets up identity-service and signing-service instances through the shared DssInstall fixture and
 * checks their certificates with the certificate-validation tests. It runs them through
 * ClientSecretTestTests.Run and Check. Certificates are generated on the fly with BouncyCastle,
 * each ending at a chosen offset from now. The expiry date is compared with a delta and a scale. A
 * certificate inside the window should give a WarningException, which still lets the check
 * complete. An expired certificate should give another exception and fail the check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using Xunit;
using static NortaVio.DSS.MonitoringTool.DssTests.Tests.ClientSecretTestTests;

namespace NortaVio.DSS.MonitoringTool.DssTests.Tests
{
    /// <summary>
    /// Every class in the "DSS install" collection shares one DssInstall, and xUnit runs a
    /// collection's tests one at a time. That matters here because instances, registry keys and
    /// environment variables are process-wide.
    /// </summary>
    [Collection("DSS install")]
    public class CertificateValidationTests
    {
        private readonly DssInstall install;

        public CertificateValidationTests(DssInstall install)
        {
            this.install = install;
        }

        /// <summary>
        /// Builds a self-signed RSA certificate whose issuer and subject are both CN=name and whose
        /// validity ends at notAfter.
        /// </summary>
        private static X509Certificate2 SelfSigned(string name, DateTimeOffset notAfter)
        {
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            var pair = keys.GenerateKeyPair();
            var generator = new X509V3CertificateGenerator();
            var dn = new X509Name("CN=" + name);
            // Clock ticks give a serial number that differs between certificates made at different
            // instants within one run.
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
            generator.SetIssuerDN(dn);
            generator.SetSubjectDN(dn);
            // Validity starts two years before the end, so a certificate that ended yesterday,
            // such as rp-expired, was still valid for a long stretch before that.
            generator.SetNotBefore(notAfter.AddYears(-2).UtcDateTime);
            generator.SetNotAfter(notAfter.UtcDateTime);
            generator.SetPublicKey(pair.Public);
            // Only the DER encoding of the signed certificate is wrapped, so the X509Certificate2
            // has no private key attached.
            return new X509Certificate2(generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private)).GetEncoded());
        }

        /// <summary>
        /// Check parameters for the certificate tests. The four boolean flags pick which
        /// certificate groups are examined, and the four *_sk_period switches are always "false".
        /// </summary>
        private static string[] Params(string delta, string scale, string tls, string service, string specific1, string specific2) => new[]
        {
            "delta", delta, "scale", scale, "tlsCert", tls, "serviceCert", service, "specific_1", specific1, "specific_2", specific2,
            "tls_sk_period", "false", "service_sk_period", "false", "specific_sk_period_1", "false", "specific_sk_period_2", "false",
        };

        [Fact]
        public void CertificatesOfTheIdentityServiceWarnWithinTheDeltaAndFailWhenExpired()
        {
            // The three end dates against a delta of 5 days: idp-soon (+3) falls inside the
            // window, rp-expired (-1) is past, and rp-fresh (+30) is outside.
            var now = DateTimeOffset.Now;
            var soon = SelfSigned("idp-soon", now.AddDays(3));
            var expired = SelfSigned("rp-expired", now.AddDays(-1));
            var fresh = SelfSigned("rp-fresh", now.AddDays(30));
            // The anonymous object becomes the instance's tables via JSON. Certificates travel as
            // base64 DER, and the identity provider's key is the thumbprint.
            install.AddInstance(DssApplicationType.Sts, "STS-certs", new
            {
                IdentityProviders = new[]
                {
                    new { Id = 1, DisplayName = "idp", Enabled = true, Identities = new[] { new { IdentityKey = soon.Thumbprint, IdentityData = Convert.ToBase64String(soon.RawData) } } },
                },
                RelyingParties = new[]
                {
                    new { Id = 1, DisplayName = "rp-expired", Enabled = true, EncryptionCertificate = Convert.ToBase64String(expired.RawData) },
                    new { Id = 2, DisplayName = "rp-fresh", Enabled = true, EncryptionCertificate = Convert.ToBase64String(fresh.RawData) },
                },
            });
            var containerParams = new Dictionary<string, string> { { "StsDisplayName", "STS-certs" } };

            // With specific_1 and specific_2 on, both the identity providers and the relying
            // parties are examined. The expected result is one warning naming idp and one error
            // naming rp-expired, and the error makes Completed false.
            var result = Run(containerParams, Check("StsCertificateValidationTest", Params("5", "Дни", "false", "false", "true", "true"))).Single();

            Assert.False(result.GetResult().Completed);
            Assert.Equal(2, result.GetExceptions().Count);
            Assert.Contains("idp", Assert.Single(result.GetExceptions(), e => e.GetType() == typeof(WarningException)).Message);
            Assert.Contains("rp-expired", Assert.Single(result.GetExceptions(), e => e.GetType() != typeof(WarningException)).Message);

            // Two days ahead the certificate that ends in three is not reported yet.
            result = Run(containerParams, Check("StsCertificateValidationTest", Params("2", "Дни", "false", "false", "true", "false"))).Single();
            Assert.True(result.GetResult().Completed);
            Assert.Empty(result.GetExceptions());
        }

        [Theory]
        [InlineData("0")]
        [InlineData("1001")]
        public void DeltaOutsideOneToAThousandIsRefused(string delta)
        {
            // No instance is needed, because the delta is rejected while the tests are being
            // created, before anything runs.
            using (var engine = new TestEngine())
            {
                var test = Check("StsCertificateValidationTest", Params(delta, "Дни", "false", "false", "true", "true"));
                var container = new TestContainerConfiguration { ContainerName = "DSS1", Tests = { test.TestName } };
                // The range error surfaces as an InvalidOperationException whose inner exception's
                // message names the delta parameter.
                var e = Assert.Throws<InvalidOperationException>(() => engine.CreateTests(container, new List<TestConfiguration> { test }, LicenceTestType.Complite));
                Assert.Contains("delta", e.InnerException.Message);
            }
        }

        [Fact]
        public void TlsCertificateOfTheSitesHttpsBindingWarnsWithinMonthsOfThirtyDays()
        {
            // The certificate ends in 20 days, which lies inside a one-month window (30 days) but
            // outside a 19-day one.
            var tls = SelfSigned("tls", DateTimeOffset.Now.AddDays(20));
            var config = Path.Combine(install.Root, "applicationHost.config");
            // Writes an IIS-style applicationHost.config with one http binding and one https
            // binding, whose certificateHash is the test certificate's thumbprint.
            File.WriteAllText(config, "<configuration><system.applicationHost><sites><site name=\"Default Web Site\" id=\"1\"><bindings>"
                + "<binding protocol=\"http\" bindingInformation=\"*:80:\" />"
                + $"<binding protocol=\"https\" bindingInformation=\"*:443:\" certificateHash=\"{tls.Thumbprint}\" />"
                + "</bindings></site></sites></system.applicationHost></configuration>");
            // Points the check at the written config file; this variable stays set for the rest of
            // the process.
            Environment.SetEnvironmentVariable("APPLICATIONHOST_CONFIG", config);
            install.AddInstance(DssApplicationType.SigningService, "SS-tls", new { });
            // The certificate goes into LocalMachine\My so that the thumbprint from the binding
            // can be resolved. Opening it ReadWrite needs the rights to change that store.
            using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(tls);
                try
                {
                    var containerParams = new Dictionary<string, string> { { "SsDisplayName", "SS-tls" } };
                    // Only the TLS flag is on. The 20-day expiry falls inside 1 month, so the
                    // expected result is a single warning carrying the thumbprint, and the check
                    // still completes.
                    var result = Run(containerParams, Check("SsCertificateValidationTest", Params("1", "Месяцы", "true", "false", "false", "false"))).Single();
                    Assert.True(result.GetResult().Completed);
                    var warning = Assert.Single(result.GetExceptions());
                    Assert.IsType<WarningException>(warning);
                    Assert.Contains(tls.Thumbprint, warning.Message);

                    // At 19 days the window ends before the certificate does, so no exception is
                    // expected.
                    result = Run(containerParams, Check("SsCertificateValidationTest", Params("19", "Дни", "true", "false", "false", "false"))).Single();
                    Assert.True(result.GetResult().Completed);
                    Assert.Empty(result.GetExceptions());
                }
                finally
                {
                    // The certificate is removed in finally so that a failed assertion does not
                    // leave it in the machine store.
                    store.Remove(tls);
                }
            }
        }
    }
}
