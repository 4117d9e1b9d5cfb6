/*
 * Runs the monitor checks that watch another monitor against a real HTTP endpoint in the same
 * process. The constructor creates the monitoring service type by name through reflection, with
 * one active container DSS2 and no tests, hosts that object on a WebServiceHost at a loopback
 * address and opens it before any test body runs. SetStatus changes what the hosted service
 * reports for a container. Run then executes a check in container DSS1 through TestEngine and
 * returns its single result. Check and FreePort come from the statically imported ChecksTests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel.Web;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Service;
using NortaVio.DSS.MonitoringTool.Tester;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using Xunit;
using static NortaVio.DSS.MonitoringTool.Tests.ChecksTests;

namespace NortaVio.DSS.MonitoringTool.Tests
{
    /// <summary>
    /// A second Health Monitor's HTTP API (WcfMonitoringService on a web service host, as the service opens it)
    /// for the checks that watch another monitor.
    /// </summary>
    [Collection("HM install")]
    public class RemoteMonitorChecksTests : IDisposable
    {
        /// <summary>
        /// Each xUnit test gets a new instance, so every test gets its own port and its own hosted
        /// service.
        /// </summary>
        private readonly string address = $"http://127.0.0.1:{FreePort()}/HealthMonitor";
        /// <summary>
        /// Held as object because its type is only known by name at run time, so every call on it
        /// also goes through reflection.
        /// </summary>
        private readonly object service;
        private readonly WebServiceHost host;

        public RemoteMonitorChecksTests(HmInstall install)
        {
            var containers = new List<TestContainerConfiguration>
            {
                new TestContainerConfiguration { ContainerName = "DSS2", Active = true },
            };
            var tests = new List<TestConfiguration>();
            // The type is found in the TestEngine assembly by its full name.
            var type = typeof(TestEngine).Assembly.GetType("NortaVio.DSS.MonitoringTool.Service.WcfMonitoringService");
            // The NonPublic binding flag lets a non-public constructor taking the container list
            // and the test list be used.
            service = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { containers, tests }, null);
            // The host is given this instance itself, so status written through SetStatus is what
            // the HTTP calls read.
            host = new WebServiceHost(service, new Uri(address));
            host.Open();
        }

        /// <summary>
        /// Closing the host frees the port when the test instance is disposed.
        /// </summary>
        public void Dispose() => host.Close();

        /// <summary>
        /// SetLogStatusCache is looked up by name on each call, with the container name and the
        /// ErrorData as arguments. A null ErrorData stands for a run without errors.
        /// </summary>
        private void SetStatus(string container, ErrorData error) =>
            service.GetType().GetMethod("SetLogStatusCache").Invoke(service, new object[] { container, error });

        /// <summary>
        /// Builds container DSS1 listing the given test names, runs them once, and takes the single
        /// DSS1 result, so the call fails unless exactly one result comes back.
        /// </summary>
        private static TestEngineResult Run(params TestConfiguration[] tests)
        {
            var container = new TestContainerConfiguration { ContainerName = "DSS1", Tests = tests.Select(x => x.TestName).ToList() };
            using (var engine = new TestEngine())
            {
                engine.CreateTests(container, tests.ToList(), LicenceTestType.Complite);
                // Init must succeed before Run; the assertion stops the test early if it does not.
                Assert.True(engine.Init());
                engine.Run();
                return engine.GetResult()["DSS1"].Single();
            }
        }

        [Fact]
        public void LastTestStatusCheckFollowsTheOtherMonitorsLastRun()
        {
            // The GetLastTestStatusTest check is pointed at this test's host address and at
            // container DSS2.
            var check = Check("remote", "GetLastTestStatusTest", "address", address, "containerName", "DSS2");

            // The other monitor answers 500 until its container has run, 200 after a run without errors and 500
            // again after one with errors, with its ErrorData as the body of the 500.
            Assert.False(Run(check).GetResult().Completed);

            // Reports a completed DSS2 run with no error, so the next check should pass with no
            // exceptions.
            SetStatus("DSS2", null);
            var passed = Run(check);
            Assert.True(passed.GetResult().Completed);
            Assert.Empty(passed.GetExceptions());

            // This message must reach the check's exception text together with the 500 status.
            SetStatus("DSS2", new ErrorData { ErrorMessage = "Сервис подписи недоступен" });
            var failed = Run(check);
            Assert.False(failed.GetResult().Completed);
            Assert.Contains("500", failed.GetExceptions().Single().Message);
            Assert.Contains("Сервис подписи недоступен", failed.GetExceptions().Single().Message);
        }

        [Fact]
        public void LogsCheckReportsEachLogItCannotRead()
        {
            // The logs parameter is a JSON object mapping each log name to an array; two logs are
            // listed here.
            var result = Run(Check("logs", "GetLogsTest", "address", address,
                "logs", "{\"NortaVio-DSS-HealthMonitor/Admin\":[],\"Application\":[1000]}"));

            Assert.True(result.GetResult().Completed);
            // The result still counts as completed, but each of the two logs adds one exception
            // whose message starts with this prefix.
            Assert.Equal(2, result.GetExceptions().Count(x => x.Message.StartsWith("Ошибка при проверке доступности логов")));
        }
    }
}
