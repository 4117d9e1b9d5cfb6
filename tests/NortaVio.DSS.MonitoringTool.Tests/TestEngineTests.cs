/*
 * Runs TestEngine against three checks on local endpoints. An HttpListener on one free loopback
 * port answers 200 to every request, a second free port has nothing started on it, and a third
 * configuration names a test class that does not exist. Run builds container DSS1 from a chosen
 * list of names, a licence type and a stop-on-first-error flag, then runs and collects the
 * results. The listener starts in the constructor before any test and is closed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using Xunit;

namespace NortaVio.DSS.MonitoringTool.Tests
{
    /// <summary>
    /// Shares the xUnit "HM install" collection, so these tests do not run in parallel with other
    /// classes in that collection.
    /// </summary>
    [Collection("HM install")]
    public class TestEngineTests : IDisposable
    {
        /// <summary>
        /// Used as the TestType of the HTTP checks and compared with the type the engine reports
        /// for the result.
        /// </summary>
        private const string HttpTest = "NortaVio.DSS.MonitoringTool.Tester.Test.SimpleHttpAvailabilityTest";
        private readonly HttpListener listener = new HttpListener();
        private readonly string upUrl;
        /// <summary>
        /// Gets a free port but no listener, so the check against it fails.
        /// </summary>
        private readonly string closedUrl;
        /// <summary>
        /// Holds all three configurations; each Run picks from them by name.
        /// </summary>
        private readonly List<TestConfiguration> tests;

        public TestEngineTests(HmInstall install)
        {
            upUrl = $"http://127.0.0.1:{FreePort()}/";
            closedUrl = $"http://127.0.0.1:{FreePort()}/";
            // Only upUrl is registered with the listener.
            listener.Prefixes.Add(upUrl);
            listener.Start();
            // Starts the accept loop; Answer re-arms it for each later request.
            listener.BeginGetContext(Answer, null);
            tests = new List<TestConfiguration>
            {
                Http("up", upUrl),
                Http("closed", closedUrl),
                new TestConfiguration { TestName = "bad type", TestType = "NortaVio.DSS.MonitoringTool.Tester.Test.NoSuchTest" },
            };
        }

        public void Dispose() => listener.Close();

        private void Answer(IAsyncResult ar)
        {
            // Any exception, such as the one raised once Dispose closes the listener, ends the
            // loop quietly without re-arming.
            try
            {
                var context = listener.EndGetContext(ar);
                // Re-arms before answering so the next request can be accepted while this response
                // is still being closed.
                listener.BeginGetContext(Answer, null);
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The HTTP check reads the Address and TimeOut parameters.
        /// </summary>
        private static TestConfiguration Http(string name, string url) => new TestConfiguration
        {
            TestName = name, TestType = HttpTest,
            TestParams = new Dictionary<string, string> { { "Address", url }, { "TimeOut", "10" } }
        };

        /// <summary>
        /// Binding port 0 lets the OS choose a free port; the listener is stopped right away so the
        /// test can reuse the port.
        /// </summary>
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private Dictionary<string, List<TestEngineResult>> Run(LicenceTestType licence, bool stopOnFirstError, params string[] names)
        {
            // Only the tests listed in names are run, in that order.
            var container = new TestContainerConfiguration { ContainerName = "DSS1", Active = true, Tests = names.ToList(), StopTestsOnFirstError = stopOnFirstError };
            using (var engine = new TestEngine())
            {
                // The whole configuration list is passed in; CreateTests selects the entries named
                // by the container.
                engine.CreateTests(container, tests, licence);
                Assert.True(engine.Init());
                engine.Run();
                var result = engine.GetResult();
                // After GetResult the engine must no longer report that it is running.
                Assert.False(engine.IsRuning);
                return result;
            }
        }

        [Fact]
        public void RunsTheConfiguredChecksAndReportsEachResult()
        {
            // Passing "closed" before "up" shows that results keep the order of the container's
            // Tests list.
            var results = Run(LicenceTestType.Complite, false, "closed", "up")["DSS1"];

            Assert.Equal(new[] { "closed", "up" }, results.Select(x => x.GetTestName()));
            Assert.False(results[0].GetResult().Completed);
            // The failure message names the unreachable address.
            Assert.Contains(closedUrl, results[0].GetExceptions().Single().Message);
            Assert.True(results[1].GetResult().Completed);
            Assert.Empty(results[1].GetExceptions());
            Assert.Equal(HttpTest, results[1].GetTestType().FullName);
        }

        [Fact]
        public void StopTestsOnFirstErrorLeavesTheRestUnrun()
        {
            // With the flag set, the failure of "closed" stops the run before "up" starts.
            var results = Run(LicenceTestType.Complite, true, "closed", "up")["DSS1"];

            Assert.NotEmpty(results[0].GetExceptions());
            // A check that never ran is marked not completed and carries no exceptions, which sets
            // it apart from one that failed.
            Assert.False(results[1].GetResult().Completed);
            Assert.Empty(results[1].GetExceptions());
        }

        [Fact]
        public void ChecksTheLicenceDoesNotCoverAreRefused()
        {
            // With LicenceTestType.None even the reachable check is refused.
            var result = Run(LicenceTestType.None, false, "up")["DSS1"].Single();

            Assert.False(result.GetResult().Completed);
            // The refusal is reported as the only exception, and its message contains the word
            // "лицензии".
            Assert.Contains("лицензии", result.GetExceptions().Single().Message);
        }

        [Fact]
        public void UnknownTestNameOrClassFailsCreation()
        {
            using (var engine = new TestEngine())
            {
                // A name that is not in the configuration list throws ArgumentException.
                Assert.Throws<ArgumentException>(() => engine.CreateTests(
                    new TestContainerConfiguration { ContainerName = "DSS1", Tests = { "missing" } }, tests, LicenceTestType.Complite));
                // A configured name whose TestType class cannot be loaded throws
                // TypeLoadException.
                Assert.Throws<TypeLoadException>(() => engine.CreateTests(
                    new TestContainerConfiguration { ContainerName = "DSS1", Tests = { "bad type" } }, tests, LicenceTestType.Complite));
            }
        }
    }
}
