using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using NortaVio.DSS.Stubs.SignServer;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;
using static NortaVio.DSS.MonitoringTool.Tests.ChecksTests;

namespace NortaVio.DSS.MonitoringTool.Tests
{
    /// <summary>
    /// HsmStatusTest and HsmLogTest through TestEngine against the HSM of the signing-server stand-in, with the auditor
    /// certificate in the LocalMachine My store.
    /// </summary>
    [Collection("HM install")]
    public class HsmChecksTests : IDisposable
    {
        private readonly StandInSettings settings = new StandInSettings { Port = FreePort(), HsmPort = FreePort() };
        private readonly SignServerStandIn hsm;
        private readonly X509Certificate2 auditor;
        private readonly string hsmUrl;
        private readonly string logDir = Path.Combine(Path.GetTempPath(), "hsmlogs-" + Guid.NewGuid().ToString("N"));

        public HsmChecksTests(HmInstall install)
        {
            // Raised for the same reason as in the ChecksTests constructor.
            ThreadPool.SetMinThreads(32, 32);
            hsmUrl = "http://127.0.0.1:" + settings.HsmPort;
            // 100 MiB is 102400 KB, which is above a FreeSpaceDelta of 1024 and below 200000. With
            // the one-hour window the log check uses, the audit entry from 120 minutes ago falls
            // outside it and the one from 30 minutes ago inside it.
            settings.Hsm = new HsmState
            {
                AvailableGamma = 10800, AvailableSpace = 100 * 1024 * 1024,
                Logs =
                {
                    { "auditlog", new List<HsmLogEntry> { Entry(-120, "old audit"), Entry(-30, "auditor signed in") } },
                    { "eventlog", new List<HsmLogEntry> { Entry(-30, "key generated") } },
                }
            };
            hsm = new SignServerStandIn(settings);
            hsm.Start();
            auditor = SelfSigned("CN=HSM auditor");
            using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadWrite);
                // The checks look the auditor certificate up in this store by its thumbprint.
                store.Add(auditor);
            }
            // Each log check's SavePath points into one of these folders, so they exist before any
            // check writes there.
            Directory.CreateDirectory(Path.Combine(logDir, "Hsm 1.0"));
            Directory.CreateDirectory(Path.Combine(logDir, "Hsm 2.0"));
        }

        public void Dispose()
        {
            hsm.Dispose();
            using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Remove(auditor);
            }
            Directory.Delete(logDir, true);
        }

        private static HsmLogEntry Entry(int minutes, string text) => new HsmLogEntry { Time = DateTime.UtcNow.AddMinutes(minutes), Text = text };

        private static X509Certificate2 SelfSigned(string dn)
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            var pair = generator.GenerateKeyPair();
            var cert = new X509V3CertificateGenerator();
            // Ticks give a serial number that differs from run to run, for a certificate valid
            // from a day ago to a day ahead.
            cert.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            cert.SetIssuerDN(new X509Name(dn));
            cert.SetSubjectDN(new X509Name(dn));
            cert.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            cert.SetNotAfter(DateTime.UtcNow.AddDays(1));
            cert.SetPublicKey(pair.Public);
            // Only the DER encoding is wrapped, so the X509Certificate2 holds no private key.
            return new X509Certificate2(cert.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private)).GetEncoded());
        }

        private Configuration.TestConfiguration Status(string name, string gammaDelta, string freeSpaceDelta, string thumbprint = null, string url = null) =>
            Check(name, "HsmStatusTest", "Hsm", url ?? hsmUrl, "Thumbprint", thumbprint ?? auditor.Thumbprint,
                "WarningGammaDelta", gammaDelta, "FreeSpaceDelta", freeSpaceDelta);

        /// <summary>
        /// The log check gets the HSM URL with a trailing slash, a SavePath that ends in a
        /// separator, and a window of Delta hours ("Часы").
        /// </summary>
        private Configuration.TestConfiguration Log(string name, string version, string delta = "1", string thumbprint = null) =>
            Check(name, "HsmLogTest", "Hsm", hsmUrl + "/", "Thumbprint", thumbprint ?? auditor.Thumbprint, "SavePath",
                Path.Combine(logDir, version) + Path.DirectorySeparatorChar, "Delta", delta, "Scale", "Часы", "HsmVersion", version);

        [Fact]
        public void HsmStatusCheckComparesGammaAndFreeSpaceWithItsThresholds()
        {
            // Gamma 10800 clears a WarningGammaDelta of 5400 but not 20000, so only the second
            // check fails on gamma, and it has a single exception.
            var results = Run(null,
                Status("ok", "5400", "1024"),
                Status("gamma", "20000", "1024"),
                Status("space", "5400", "200000"));

            AssertPassed(results[0]);
            AssertFailed(results[1], "осталось меньше чем на 185 ключей");
            Assert.Single(results[1].GetExceptions());
            AssertFailed(results[2], "свободно меньше 200000 КБ");

            settings.Hsm.AvailableGamma = 100;
            var ended = Run(null, Status("ended", "5400", "1024")).Single();
            AssertFailed(ended, "pool is empty");
            Assert.Equal(2, ended.GetExceptions().Count());
        }

        [Fact]
        public void HsmChecksReportAMissingAuditorCertificateAnUnreachableHsmAndBadParameters()
        {
            var closed = "http://127.0.0.1:" + FreePort();
            // Thumbprint 00FF matches no certificate in the store, and the closed URL uses a freed
            // port with nothing listening.
            var results = Run(null,
                Status("no cert", "5400", "1024", thumbprint: "00FF"),
                Status("closed", "5400", "1024", url: closed),
                Log("log no cert", "Hsm 1.0", thumbprint: "00FF"));

            AssertFailed(results[0], "сертификат не найден: 00FF");
            AssertFailed(results[1], "Ошибка в ходе проверки состояния HSM");
            AssertFailed(results[2], "HSMLogTest");

            // Bad values fail while the check is being built: WarningGammaDelta 0 and a Delta of
            // 1001 both come back as an InvalidOperationException whose inner message names the
            // parameter.
            var gamma = Assert.Throws<InvalidOperationException>(() => Run(null, Status("zero", "0", "1024")));
            Assert.Contains("WarningGammaDelta", gamma.InnerException.Message);
            var period = Assert.Throws<InvalidOperationException>(() => Run(null, Log("period", "Hsm 1.0", delta: "1001")));
            Assert.Contains("Delta", period.InnerException.Message);
        }

        [Fact]
        public void HsmLogCheckSavesBothLogsOfTheLastPeriodInEitherVersionsUrlForm()
        {
            var results = Run(null, Log("v1", "Hsm 1.0"), Log("v2", "Hsm 2.0"));

            foreach (var version in new[] { "Hsm 1.0", "Hsm 2.0" })
            {
                // Sorted names put auditlog_ before eventlog_, so files[0] is the audit log.
                var files = Directory.GetFiles(Path.Combine(logDir, version)).Select(Path.GetFileName).OrderBy(x => x).ToList();
                Assert.Equal(2, files.Count);
                Assert.StartsWith("auditlog_", files[0]);
                Assert.StartsWith("eventlog_", files[1]);
                var audit = File.ReadAllText(Path.Combine(logDir, version, files[0]));
                Assert.Contains("auditor signed in", audit);
                // The entry from 120 minutes ago must be left out of the saved audit log.
                Assert.DoesNotContain("old audit", audit);
                Assert.Contains("key generated", File.ReadAllText(Path.Combine(logDir, version, files[1])));
            }
            AssertPassed(results[0]);
            AssertPassed(results[1]);
        }
    }
}
