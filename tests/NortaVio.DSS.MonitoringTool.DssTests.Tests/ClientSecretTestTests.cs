/*
 * Holds the helpers the other check tests call: Check builds a test configuration, and Run
 * executes that configuration against container DSS1 in a TestEngine. The tests themselves
 * register identity-service clients whose secrets expire at set offsets and read the warnings and
 * errors that ClientSecretTest reports. They also show the database check of the signing service
 * failing when no database server can be reached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.MonitoringTool.Tester;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using Xunit;

namespace NortaVio.DSS.MonitoringTool.DssTests.Tests
{
    [Collection("DSS install")]
    public class ClientSecretTestTests
    {
        /// <summary>
        /// Namespace prefix of the check types, which is joined with the short name to give
        /// TestType.
        /// </summary>
        private const string Checks = "NortaVio.DSS.MonitoringTool.Tester.Test.";
        private readonly DssInstall install;

        public ClientSecretTestTests(DssInstall install)
        {
            this.install = install;
        }

        /// <summary>
        /// Puts the given tests into an active container named DSS1 and copies in the container
        /// parameters, where a later duplicate key overwrites an earlier one. It then runs
        /// CreateTests, Init and Run in that order and returns DSS1's results. The tests index that
        /// list in the same order as the tests that were passed in.
        /// </summary>
        internal static List<TestEngineResult> Run(Dictionary<string, string> containerParams, params TestConfiguration[] tests)
        {
            var container = new TestContainerConfiguration { ContainerName = "DSS1", Active = true, Tests = tests.Select(t => t.TestName).ToList() };
            foreach (var p in containerParams)
            {
                container.ContainerParams[p.Key] = p.Value;
            }

            using (var engine = new TestEngine())
            {
                engine.CreateTests(container, tests.ToList(), LicenceTestType.Complite);
                engine.Init();
                engine.Run();
                return engine.GetResult()["DSS1"];
            }
        }

        /// <summary>
        /// Arguments come in key, value pairs; an odd count makes keyValues[i + 1] read past the
        /// end and throw. A repeated key keeps its last value.
        /// </summary>
        internal static TestConfiguration Check(string type, params string[] keyValues)
        {
            var config = new TestConfiguration { TestName = type, TestType = Checks + type, TestParams = new Dictionary<string, string>() };
            for (int i = 0; i < keyValues.Length; i += 2)
            {
                config.TestParams[keyValues[i]] = keyValues[i + 1];
            }

            return config;
        }

        /// <summary>
        /// One client with a secret per expiration; a null expiration gives a secret with no end
        /// date.
        /// </summary>
        private static object Client(string id, params object[] expirations) => new
        {
            ClientId = id,
            ClientSecrets = expirations.Select(e => new { Value = "s", Expiration = e }).ToArray(),
        };

        [Fact]
        public void TheServiceFindsTheDssChecksAndJudgesEachClientsSecrets()
        {
            // The check type has to be among the test instances the service discovers, or nothing
            // below can run.
            Assert.Contains(AssemblyTestHelper.GetAllTestInstances(), t => t.GetType().FullName == Checks + "ClientSecretTest");

            var now = DateTimeOffset.UtcNow;
            // Client("endless", new object[] { null }) passes an array holding one null; a bare
            // null would make the params array itself null. Against a delta of 5 days, only "soon"
            // (+2) should warn and only "expired" (-1) should error.
            install.AddInstance(DssApplicationType.Sts, "STS", new
            {
                Clients = new[]
                {
                    Client("soon", now.AddDays(2)),
                    Client("expired", now.AddDays(-1)),
                    Client("expired-and-fresh", now.AddDays(-1), now.AddDays(30)),
                    Client("endless", new object[] { null }),
                    Client("no-secrets"),
                },
            });
            install.AddInstance(DssApplicationType.SigningService, "SS", new { });

            var results = Run(
                new Dictionary<string, string> { { "StsDisplayName", "STS" }, { "SsDisplayName", "SS" } },
                Check("ClientSecretTest", "delta", "5", "scale", "Дни"),
                Check("SsDataBaseConnectionTest"));

            var secrets = results[0];
            Assert.False(secrets.GetResult().Completed);
            var warning = Assert.Single(secrets.GetExceptions(), e => e.GetType() == typeof(WarningException));
            Assert.Contains("soon", warning.Message);
            var error = Assert.Single(secrets.GetExceptions(), e => e.GetType() != typeof(WarningException));
            // The quotes make the match name exactly that client, and they keep
            // "expired-and-fresh" from matching as a substring.
            Assert.Contains("\"expired\"", error.Message);

            // The signing service's database is on SQL Server, which is not here.
            Assert.False(results[1].GetResult().Completed);
            Assert.NotEmpty(results[1].GetExceptions());
        }

        [Fact]
        public void MonthsCountAsThirtyDays()
        {
            // With scale Месяцы and delta 1 the window is 30 days, so the 29-day secret is inside
            // it and the 31-day secret is outside.
            var now = DateTimeOffset.UtcNow;
            install.AddInstance(DssApplicationType.Sts, "STS-months", new
            {
                Clients = new[] { Client("in-29-days", now.AddDays(29)), Client("in-31-days", now.AddDays(31)) },
            });

            var result = Run(new Dictionary<string, string> { { "StsDisplayName", "STS-months" } },
                Check("ClientSecretTest", "delta", "1", "scale", "Месяцы")).Single();

            // A warning alone does not fail the check, so Completed stays true.
            Assert.True(result.GetResult().Completed);
            Assert.Contains("in-29-days", Assert.Single(result.GetExceptions()).Message);
        }
    }
}
