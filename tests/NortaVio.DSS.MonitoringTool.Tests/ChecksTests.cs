using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.Stubs.SignServer;
using Xunit;

namespace NortaVio.DSS.MonitoringTool.Tests
{
    /// <summary>
    /// The checks of Tester/Test run as the service runs them (TestEngine: found by type name, built with their
    /// parameters, Init, Test) against loopback servers, the signing-server stand-in and this machine.
    /// </summary>
    [Collection("HM install")]
    public class ChecksTests : IDisposable
    {
        /// <summary>
        /// Prefix that turns a short check class name into the full type name that TestEngine looks
        /// up.
        /// </summary>
        private const string Ns = "NortaVio.DSS.MonitoringTool.Tester.Test.";
        private readonly HttpListener web = new HttpListener();
        /// <summary>
        /// Field initializers run before the constructor body, so this URL, port included, is ready
        /// when the constructor adds it as a prefix.
        /// </summary>
        private readonly string webUrl = $"http://127.0.0.1:{FreePort()}/";
        private readonly SignServerStandIn dss;
        /// <summary>
        /// Container parameters for the signing-server checks, with the client secret and user
        /// password stored in Protect's form.
        /// </summary>
        private readonly Dictionary<string, string> dssParams;

        public ChecksTests(HmInstall install)
        {
            // The checks wait on their HTTP calls synchronously (AsyncHelper.RunSync) while the stand-in answers on
            // pool threads: Mono's small pool would otherwise queue the answers behind the waiting checks.
            ThreadPool.SetMinThreads(32, 32);
            web.Prefixes.Add(webUrl);
            web.Start();
            // Starts the accept loop, which Answer re-arms for every request.
            web.BeginGetContext(Answer, null);
            var port = FreePort();
            dss = new SignServerStandIn(new StandInSettings
            {
                Port = port,
                Clients = { { "monitoring", "monitoring-secret" } },
                Users = { { "testuser", "testpassword" } },
            });
            dss.Start();
            dssParams = new Dictionary<string, string>
            {
                { "DssHostName", "http://127.0.0.1:" + port }, { "SsDisplayName", "SignServer" }, { "StsDisplayName", "STS" },
                { "DssConnectionType", "RestApi" }, { "AppliesTo", "" }, { "DssClientId", "monitoring" },
                { "DssClientSecret", Protect("monitoring-secret") }, { "TestUserName", "testuser" }, { "TestUserPassword", Protect("testpassword") },
            };
        }

        public void Dispose()
        {
            web.Close();
            dss.Dispose();
        }

        /// <summary>Answers 200 on /ok, 404 elsewhere.</summary>
        private void Answer(IAsyncResult ar)
        {
            try
            {
                var context = web.EndGetContext(ar);
                // Re-arming before writing the response lets the next request be accepted while
                // this one is answered. After Close in Dispose, EndGetContext throws and the empty
                // catch ends the loop.
                web.BeginGetContext(Answer, null);
                context.Response.StatusCode = context.Request.Url.AbsolutePath == "/ok" ? 200 : 404;
                context.Response.Close();
            }
            catch (Exception) { }
        }

        internal static int FreePort()
        {
            // Port 0 makes the system pick a free loopback port, and the listener is stopped at
            // once so the caller can bind that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>What the console stores: DPAPI (LocalMachine) as upper-case hex.</summary>
        private static string Protect(string value) =>
            BitConverter.ToString(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.LocalMachine)).Replace("-", "");

        internal static TestConfiguration Check(string name, string type, params string[] keyValues)
        {
            // keyValues are name/value pairs, so ("disk", "/", "WarningPercentage", "0") sets two
            // parameters. An odd count throws IndexOutOfRangeException at keyValues[i + 1], and a
            // repeated name keeps its last value.
            var config = new TestConfiguration { TestName = name, TestType = Ns + type };
            for (var i = 0; i < keyValues.Length; i += 2)
            {
                config.TestParams[keyValues[i]] = keyValues[i + 1];
            }
            return config;
        }

        /// <summary>
        /// settle is slept between Init and Run for checks that sample over time. The tests read
        /// the returned list by index, in the order the checks were passed. A check that cannot be
        /// built makes Run throw ArgumentException or an InvalidOperationException that wraps the
        /// cause.
        /// </summary>
        private static List<TestEngineResult> Run(Dictionary<string, string> containerParams, TimeSpan settle, params TestConfiguration[] tests)
        {
            var container = new TestContainerConfiguration
            {
                ContainerName = "DSS1", Active = true, Tests = tests.Select(x => x.TestName).ToList(),
                ContainerParams = containerParams ?? new Dictionary<string, string>()
            };
            using (var engine = new TestEngine())
            {
                engine.CreateTests(container, tests.ToList(), LicenceTestType.Complite);
                // Init's failures are collected in ConfigurationExceptions, and their messages
                // become the assertion text.
                Assert.True(engine.Init(), string.Join("; ", engine.ConfigurationExceptions.Select(x => x.Message)));
                Thread.Sleep(settle);
                engine.Run();
                // Results are keyed by container name, so this key must match ContainerName above.
                return engine.GetResult()["DSS1"];
            }
        }

        internal static List<TestEngineResult> Run(Dictionary<string, string> containerParams, params TestConfiguration[] tests) =>
            Run(containerParams, TimeSpan.Zero, tests);

        internal static string Errors(TestEngineResult result) => string.Join(" | ", result.GetExceptions().Select(x => x.Message));

        /// <summary>
        /// A check that did not complete fails the test with its name and its joined messages, and
        /// a passed check must also have no exceptions at all.
        /// </summary>
        internal static void AssertPassed(TestEngineResult result)
        {
            Assert.True(result.GetResult().Completed, result.GetTestName() + ": " + Errors(result));
            Assert.Empty(result.GetExceptions());
        }

        /// <summary>
        /// Only a fragment of the messages joined with " | " is matched, such as an address or a
        /// parameter value.
        /// </summary>
        internal static void AssertFailed(TestEngineResult result, string message)
        {
            Assert.False(result.GetResult().Completed, result.GetTestName());
            Assert.Contains(message, Errors(result));
        }

        [Fact]
        public void HttpChecksPassOnAnAnsweringUrlAndFailOnAnErrorStatusOrAClosedPort()
        {
            // A port freed by FreePort has nothing listening on it, so the SVS check gets no
            // answer there.
            var closed = $"http://127.0.0.1:{FreePort()}/";
            var results = Run(null,
                Check("http", "SimpleHttpAvailabilityTest", "Address", webUrl + "ok", "TimeOut", "10"),
                Check("crl", "CrlTest", "CrlAddress", webUrl + "ok"),
                Check("crl 404", "CrlTest", "CrlAddress", webUrl + "missing.crl"),
                Check("svs closed", "SvsTest", "SvsAddress", closed, "TimeOut", "10"));

            AssertPassed(results[0]);
            AssertPassed(results[1]);
            // The failures are told apart by the address they name: Answer gives the /missing.crl
            // path a 404, and the closed port gives no answer at all.
            AssertFailed(results[2], webUrl + "missing.crl");
            AssertFailed(results[3], closed);
        }

        [Fact]
        public void SigningServerChecksSignInAndSignThroughTheRestApi()
        {
            // CMS and PDF signing must pass, while the CMS check with CertId 77 must fail with a
            // message naming that id.
            var results = Run(dssParams,
                Check("endpoints", "EndpointTest"),
                Check("auth", "AuthenticationTest"),
                Check("sign CMS", "ComplexSignatureTest", "SignatureType", "CMS"),
                Check("sign unknown cert", "ComplexSignatureTest", "SignatureType", "CMS", "CertId", "77"),
                Check("sign PDF", "ComplexSignatureTest", "SignatureType", "PDF"));

            AssertPassed(results[0]);
            AssertPassed(results[1]);
            AssertPassed(results[2]);
            AssertFailed(results[3], "77");
            AssertPassed(results[4]);
        }

        [Fact]
        public async Task RunTestsOfTheServiceAnswersEveryCallOfTheSigningServerChecks()
        {
            // The service's HTTP API as the service opens it: each RunTests builds the checks (WinForms controls) on a
            // WCF thread of the pool, and the checks wait for the REST clients in AsyncHelper.RunSync on the pool.
            var address = $"http://127.0.0.1:{FreePort()}/HealthMonitor";
            var container = new TestContainerConfiguration { ContainerName = "DSS1", Active = true, ContainerParams = dssParams };
            var tests = new List<TestConfiguration> { Check("auth", "AuthenticationTest"), Check("sign", "ComplexSignatureTest", "SignatureType", "CMS") };
            // The service class is created by reflection, non-public constructors included, with
            // the container list and the check configurations it builds checks from.
            var service = Activator.CreateInstance(typeof(TestEngine).Assembly.GetType("NortaVio.DSS.MonitoringTool.Service.WcfMonitoringService"),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { new List<TestContainerConfiguration> { container }, tests }, null);
            // WebServiceHost over a single instance serves that same service object to every call.
            var host = new WebServiceHost(service, new Uri(address));
            host.Open();
            try
            {
                // Twenty calls in sequence alternate between auth and sign through i % 2. Each
                // must answer within 30 s, and the assertion names the call that did not.
                for (var i = 0; i < 20; i++)
                {
                    var name = tests[i % 2].TestName;
                    using (var client = new WebClient())
                    {
                        client.Headers[HttpRequestHeader.ContentType] = "application/json";
                        var call = client.UploadStringTaskAsync(address + "/RunTests", "{\"DssName\":\"DSS1\",\"TestNames\":[\"" + name + "\"]}");
                        Assert.True(await Task.WhenAny(call, Task.Delay(TimeSpan.FromSeconds(30))) == call, $"RunTests call {i + 1} ({name}) did not answer");
                        // The reply must carry the check name followed by the success status.
                        Assert.Contains(name + ": Успех", await call);
                    }
                }
            }
            finally
            {
                // Abort tears the host down at once, even after a failed assertion.
                host.Abort();
            }
        }

        [Fact]
        public void SigningServerChecksReportAWrongPasswordAndAMissingApplication()
        {
            // Copying dssParams leaves the shared dictionary intact. The wrong password breaks
            // sign-in, and NoSts names an application the test treats as missing.
            var wrong = new Dictionary<string, string>(dssParams) { ["TestUserPassword"] = Protect("wrong"), ["StsDisplayName"] = "NoSts" };
            var results = Run(wrong,
                Check("endpoints", "EndpointTest"),
                Check("auth", "AuthenticationTest"),
                Check("sign", "ComplexSignatureTest", "SignatureType", "CMS"));

            AssertFailed(results[0], "службы ЦИ");
            // The endpoint check must report exactly one problem, while the authentication check
            // only has to fail with some error.
            Assert.Single(results[0].GetExceptions());
            Assert.False(results[1].GetResult().Completed);
            Assert.NotEmpty(results[1].GetExceptions());
            AssertFailed(results[2], "компонентной подписи");
        }

        [Fact]
        public void ASignatureCheckWithAnUnknownSignatureTypeIsNotCreated()
        {
            // Building a check with an unknown SignatureType fails, and Run surfaces this as an
            // InvalidOperationException whose inner exception names the value.
            var e = Assert.Throws<InvalidOperationException>(() => Run(dssParams, Check("sign", "ComplexSignatureTest", "SignatureType", "Paper")));
            Assert.Contains("Paper", e.InnerException.Message);
        }

        [Fact]
        public void NGateCheckReadsEachDaemonStateOfTheGateway()
        {
            var states = new Dictionary<string, string>
            {
                { "auth-backend", "OK" }, { "config-demon", "OK" }, { "ip-ws-proxy", "OK" }, { "nginx", "OK" }, { "ssh", "OK" }, { "tarantool", "OK" }
            };
            var check = Check("ngate", "NGateTest", "Path", "http://127.0.0.1");
            using (var gateway = new SignServerStandIn(new StandInSettings { Port = FreePort(), GatewayPort = 7020, Gateway = states }))
            {
                gateway.Start();
                AssertPassed(Run(null, check).Single());
                states["nginx"] = "FAIL";
                AssertFailed(Run(null, check).Single(), "nginx");
            }

            AssertFailed(Run(null, check).Single(), "NGate");
        }

        [Fact]
        public void MachineChecksCompareUsageWithTheirThresholds()
        {
            // A WarningPercentage of 100 cannot be exceeded and one of 0 is crossed by any usage,
            // so each pair gives one pass and one failure whatever this machine's real usage.
            var results = Run(null,
                Check("disk ok", "UsedDiskSpaceTest", "WarningPercentage", "100", "disk", "/"),
                Check("disk full", "UsedDiskSpaceTest", "WarningPercentage", "0", "disk", "/"),
                Check("memory ok", "UsedMemoryTest", "WarningPercentage", "100"),
                Check("memory full", "UsedMemoryTest", "WarningPercentage", "0"));

            AssertPassed(results[0]);
            AssertFailed(results[1], "диск /");
            AssertPassed(results[2]);
            AssertFailed(results[3], "занято");
        }

        [Fact]
        public void PerformanceCounterCheckAveragesSamplesAgainstItsLevel()
        {
            // Processor time is a percentage, far below a level of 1000. With ">" the check
            // passes, and with "<" the average is below the level, so the check fails.
            string[] Counter(string level, string type) => new[]
            {
                "Category", "Processor", "Instance", "_Total", "Counter", "% Processor Time", "ErrorLevel", level, "ErrorLevelType", type,
                "Period", "1", "SamplesCount", "3"
            };
            // The 1.5 s pause between Init and Run is longer than the 1 s Period these sampling
            // checks use.
            var results = Run(null, TimeSpan.FromSeconds(1.5),
                Check("cpu below", "PerfomanceCounterTest", Counter("1000", ">")),
                Check("cpu above", "PerfomanceCounterTest", Counter("1000", "<")));

            AssertPassed(results[0]);
            AssertFailed(results[1], "меньше 1000");
        }

        [Fact]
        public void ChecksWithAMissingOrBadParameterAreNotCreated()
        {
            // A missing or non-numeric WarningPercentage throws ArgumentException. The HSM check
            // with WarningGammaDelta 0 and the counter check with the level type "=" throw
            // InvalidOperationException instead.
            Assert.Throws<ArgumentException>(() => Run(null, Check("disk", "UsedDiskSpaceTest", "disk", "/")));
            Assert.Throws<ArgumentException>(() => Run(null, Check("memory", "UsedMemoryTest", "WarningPercentage", "many")));
            Assert.Throws<InvalidOperationException>(() => Run(null, Check("hsm", "HsmStatusTest",
                "Hsm", "https://127.0.0.1", "Thumbprint", "00", "WarningGammaDelta", "0", "FreeSpaceDelta", "10")));
            Assert.Throws<InvalidOperationException>(() => Run(null, Check("cpu", "PerfomanceCounterTest",
                "Category", "Processor", "Instance", "_Total", "Counter", "% Processor Time", "ErrorLevel", "1", "ErrorLevelType", "=",
                "Period", "1", "SamplesCount", "1")));
        }
    }
}
