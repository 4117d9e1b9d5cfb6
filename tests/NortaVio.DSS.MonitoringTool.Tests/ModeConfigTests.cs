/*
 * Tests the Health Monitor configuration manager against a temp XML file written per test in its
 * saved form. The file has an InstanceConfiguration root carrying Version, and a data-contract
 * MonitoringToolConfiguration with one container and one signature test. Version 3 loads directly.
 * Version 2 is refused by LoadConfiguration but upgraded and saved by UpdateConfiguration, and
 * version 1 cannot be updated at all. A separate test checks that the notification dictionaries
 * are not shared between managers or between default configurations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.MonitoringTool.Configuration;
using Xunit;

namespace NortaVio.DSS.MonitoringTool.Tests
{
    public class ModeConfigTests : IDisposable
    {
        /// <summary>
        /// A unique name per test object; File.Delete does not throw when the file was never
        /// written.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "hm-mode-" + Guid.NewGuid().ToString("N") + ".xml");

        public void Dispose() => File.Delete(file);

        /// <summary>
        /// Only the Version attribute and the SignatureParams value vary. The c: and a: prefixes
        /// are the namespaces of the data-contract types and of serialized arrays and dictionaries.
        /// </summary>
        private void Write(int version, string signatureParams) => File.WriteAllText(file,
            $"<InstanceConfiguration Version=\"{version}\" LastModifiedDate=\"\">" +
            "<MonitoringToolConfiguration xmlns=\"http://dss.vendor.example/services/configuration/2015/01/\" xmlns:c=\"http://schemas.datacontract.org/2004/07/NortaVio.DSS.MonitoringTool.Configuration\" xmlns:a=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\">" +
            "<EnableMail>false</EnableMail><EnableWebService>true</EnableWebService>" +
            "<TestContainerConfigurations><c:TestContainerConfiguration><c:Active>true</c:Active><c:ContainerName>DSS1</c:ContainerName><c:ContainerType>DssControl</c:ContainerType><c:tests><a:string>sign</a:string></c:tests></c:TestContainerConfiguration></TestContainerConfigurations>" +
            "<TestingDeltaMinutes>5</TestingDeltaMinutes>" +
            "<TestsConfigurations><c:TestConfiguration><c:TestName>sign</c:TestName><c:TestType>NortaVio.DSS.MonitoringTool.Tester.Test.ComplexSignatureTest</c:TestType>" +
            $"<c:testParams><a:KeyValueOfstringstring><a:Key>SignatureParams</a:Key><a:Value>{signatureParams}</a:Value></a:KeyValueOfstringstring></c:testParams></c:TestConfiguration></TestsConfigurations>" +
            "<WebServiceAddress>http://127.0.0.1:8085/HealthMonitor</WebServiceAddress><mailConfiguration><MailLogDict /></mailConfiguration>" +
            "</MonitoringToolConfiguration></InstanceConfiguration>");

        [Fact]
        public void CurrentVersionLoads()
        {
            Write(3, "CAdES");
            var manager = new MonitoringToolConfigurationManager(file);

            // The aggregated error text is the assertion message, so a failed load shows why it
            // failed.
            Assert.True(manager.LoadConfiguration(), manager.AggregatedErrorMessage);
            Assert.Equal(5, manager.TestingDeltaMinutes);
            Assert.Equal("DSS1", manager.TestContainerConfigurations.Single().ContainerName);
            Assert.Equal("CAdES", manager.TestsConfigurations.Single().TestParams["SignatureParams"]);
        }

        [Fact]
        public void NotificationEntriesOfOneDefaultConfigurationStayInIt()
        {
            Write(3, "CAdES");
            var first = new MonitoringToolConfigurationManager(file);
            var second = new MonitoringToolConfigurationManager(file);
            Assert.True(first.LoadConfiguration() && second.LoadConfiguration());
            // If loading or SetDefaultValues handed out one shared dictionary, these additions
            // would show up in second or in defaults[1], and the assertions below would fail.
            first.SmsConfiguration.MailLogDict.Add("Application", new Dictionary<List<int>, string>());
            var defaults = new[] { new MonitoringToolConfiguration(), new MonitoringToolConfiguration() };
            defaults[0].SetDefaultValues();
            defaults[1].SetDefaultValues();
            defaults[0].MailConfiguration.MailLogDict.Add("Application", new List<int>());

            Assert.Empty(second.SmsConfiguration.MailLogDict);
            Assert.Empty(defaults[1].SmsConfiguration.MailLogDict);
            Assert.Empty(defaults[1].MailConfiguration.MailLogDict);
        }

        [Fact]
        public void Version2IsUpgradedAndSaved()
        {
            Write(2, "CAdES");
            var manager = new MonitoringToolConfigurationManager(file);

            // An older version is not loaded: the error is recorded in Errors rather than thrown.
            Assert.False(manager.LoadConfiguration());
            var error = Assert.IsType<ConfigurationManagerException>(manager.Errors.Single());
            Assert.IsType<InvalidOperationException>(error.InnerException);
            Assert.True(manager.UpdateConfiguration(), manager.AggregatedErrorMessage);

            var reloaded = new MonitoringToolConfigurationManager(file);
            Assert.True(reloaded.LoadConfiguration(), reloaded.AggregatedErrorMessage);
            // The upgrade turns "CAdES" into "CAdES XLT1", and a fresh manager loads the saved
            // file at the current version.
            Assert.Equal("CAdES XLT1", reloaded.TestsConfigurations.Single().TestParams["SignatureParams"]);
        }

        [Fact]
        public void Version1IsRefused()
        {
            Write(1, "CAdES");
            var manager = new MonitoringToolConfigurationManager(file);

            // Version 1 is beyond what UpdateConfiguration handles; the error message has to
            // mention the migrator.
            Assert.False(manager.UpdateConfiguration());
            Assert.Contains("мигратор", manager.AggregatedErrorMessage);
        }
    }
}
