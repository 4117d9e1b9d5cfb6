/*
 * Builds a Health Monitor folder from the test binaries and writes version-tagged ".old"
 * configurations for both monitoring modes. It then starts the migrator under mono and checks its
 * exit code and migrationLog.txt. On success, each migrated file is loaded through
 * MonitoringToolConfigurationManager and its mail, container and test settings are compared with
 * the values that were written.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using NortaVio.DSS.MonitoringTool.Configuration;
using Xunit;

namespace NortaVio.DSS.MonitoringTool.Migrator.Tests
{
    public class MigratorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "migrator-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Encrypts with DPAPI in machine scope and writes the bytes as hex with the dashes
        /// removed, so "p@ss" becomes an even-length uppercase hex string.
        /// </summary>
        private static string Protect(string s) => BitConverter.ToString(ProtectedData.Protect(Encoding.UTF8.GetBytes(s), null, DataProtectionScope.LocalMachine)).Replace("-", "");

        /// <summary>
        /// Reverses Protect: each pair of hex digits becomes one byte, and the bytes are decrypted
        /// in machine scope.
        /// </summary>
        private static string Unprotect(string hex) => Encoding.UTF8.GetString(ProtectedData.Unprotect(
            Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray(), null, DataProtectionScope.LocalMachine));

        /// <summary>
        /// One DSS entry in the old format. UseDisplayNameAsUriPath is written as true or false,
        /// and the password is stored protected.
        /// </summary>
        private static string Dss(string name, bool displayName) =>
            $"<c:DssInstanceConfiguration><c:Active>true</c:Active><c:AppliesTo>urn:{name}</c:AppliesTo><c:DssHostName>https://127.0.0.1</c:DssHostName><c:DssName>{name}</c:DssName>" +
            $"<c:FrontendDisplayName>FE</c:FrontendDisplayName><c:SsDisplayName>SS{name}</c:SsDisplayName><c:SsEndpoint>sse</c:SsEndpoint><c:SsServiceName>SignServer.svc</c:SsServiceName>" +
            $"<c:StsDisplayName>STS</c:StsDisplayName><c:StsEndpoint>stse</c:StsEndpoint><c:StsServiceName>sts.svc</c:StsServiceName><c:TestUserName>user</c:TestUserName>" +
            $"<c:UseDisplayNameAsUriPath>{displayName.ToString().ToLower()}</c:UseDisplayNameAsUriPath><c:testUserPassword>{Protect("p@ss")}</c:testUserPassword>" +
            "<c:tests><a:string>ocsp</a:string><a:string>crl</a:string></c:tests></c:DssInstanceConfiguration>";

        // A version-1 mode config as the previous Health Monitor saved it.
        private void WriteOld(string file, int version, int delta) => File.WriteAllText(Path.Combine(folder, file + ".old"),
            $"<InstanceConfiguration Version=\"{version}\" LastModifiedDate=\"\"><MonitoringToolConfiguration xmlns=\"http://dss.nortavio.ru/services/configuration/2015/01/\" " +
            "xmlns:c=\"http://schemas.datacontract.org/2004/07/NortaVio.DSS.MonitoringTool.Configuration\" xmlns:a=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\" xmlns:m=\"http://dss.vendor.example/services/configuration/2015/01/\">" +
            $"<DssConfigurations>{Dss("DSS1", true)}{Dss("DSS2", false)}</DssConfigurations><EnableMail>true</EnableMail><EnableWebService>true</EnableWebService><TestingDeltaMinutes>{delta}</TestingDeltaMinutes>" +
            "<TestsConfigurations><c:TestInstanceConfiguration><c:TestName>ocsp</c:TestName><c:testParams><a:KeyValueOfstringstring><a:Key>OcspAddress</a:Key><a:Value>http://127.0.0.1:8090/ocsp</a:Value></a:KeyValueOfstringstring></c:testParams><c:testType>Тест OCSP службы</c:testType></c:TestInstanceConfiguration>" +
            "<c:TestInstanceConfiguration><c:TestName>crl</c:TestName><c:testType>Тест CRL</c:testType></c:TestInstanceConfiguration></TestsConfigurations><WebServiceAddress>http://127.0.0.1:8085/HealthMonitor</WebServiceAddress>" +
            "<mailConfiguration><m:MailApplicationExceptions><a:int>7</a:int></m:MailApplicationExceptions><m:MailApplicationLog>true</m:MailApplicationLog><m:MailSsExceptions><a:int>5</a:int></m:MailSsExceptions><m:MailSsLog>false</m:MailSsLog>" +
            $"<m:SendTo><a:string>admin@127.0.0.1</a:string></m:SendTo><m:SmtpHost>127.0.0.1</m:SmtpHost><m:SmtpPort>2525</m:SmtpPort><m:TryCount>2</m:TryCount><m:WarningDelta>3</m:WarningDelta><m:smtpPassword>{Protect("smtp")}</m:smtpPassword><m:warningScale>Часы</m:warningScale></mailConfiguration>" +
            "</MonitoringToolConfiguration></InstanceConfiguration>");

        // Runs the built migrator from a Health Monitor folder, as the installer does.
        private int Run(int defaultVersion)
        {
            // Everything is copied in, because the migrator runs from this folder with this folder
            // as its working directory.
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            // The exe.config names the two config files that are written next to it.
            File.WriteAllText(Path.Combine(folder, "NortaVio.DSS.MonitoringTool.exe.config"), "<configuration><appSettings><add key=\"MonitoringMode\" value=\"Default\" />" +
                "<add key=\"DefaultModeConfigFileName\" value=\"DefaultModeConfig.xml\" /><add key=\"MinModeConfigFileName\" value=\"MinModeConfig.xml\" /></appSettings></configuration>");
            // Only the default-mode version varies; the min-mode file is always version 1. The
            // delta minutes are 7 and 9, so the two files can be told apart afterwards.
            WriteOld("DefaultModeConfig.xml", defaultVersion, 7);
            WriteOld("MinModeConfig.xml", 1, 9);
            // Blocks until the migrator exits and returns its exit code; the test does not capture
            // the process output.
            using (var process = Process.Start(new ProcessStartInfo("mono", "NortaVio.DSS.MonitoringTool.Migrator.exe") { WorkingDirectory = folder, UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void MigratesBothModesIntoConfigsTheServiceLoads()
        {
            Assert.Equal(0, Run(1));
            // The log file has to hold exactly the success text and nothing more.
            Assert.Equal("Миграция успешно выполнена", File.ReadAllText(Path.Combine(folder, "migrationLog.txt")));
            foreach (var (file, delta) in new[] { ("DefaultModeConfig.xml", 7), ("MinModeConfig.xml", 9) })
            {
                var manager = new MonitoringToolConfigurationManager(Path.Combine(folder, file));
                // The loader's aggregated error text becomes the failure message.
                Assert.True(manager.LoadConfiguration(), manager.AggregatedErrorMessage);
                Assert.Equal(delta, manager.TestingDeltaMinutes);
                Assert.True(manager.EnableMail);
                var mail = manager.MailConfiguration;
                // The SMTP password is expected back in plain form, so the protected hex written
                // above is decrypted during migration or loading.
                Assert.Equal(("127.0.0.1", 2525, 2, 3, "smtp"), (mail.SmtpHost, mail.SmtpPort, mail.TryCount, mail.WarningDelta, mail.SmtpPassword));
                Assert.Equal(new[] { "admin@127.0.0.1" }, mail.SendTo);
                // Assert.Same needs the very same TimeScale object, so Часы has to map onto the
                // Hours instance.
                Assert.Same(Tester.TimeScale.Hours, mail.WarningScale);
                // Only MailApplicationLog is true, so of the two exception lists only
                // application's [7] survives. Ss's [5] is dropped because MailSsLog is false.
                Assert.Equal(new[] { "application" }, mail.MailLogDict.Keys);
                Assert.Equal(new[] { 7 }, mail.MailLogDict["application"]);

                Assert.Equal(new[] { "DSS1", "DSS2" }, manager.TestContainerConfigurations.Select(c => c.ContainerName));
                var dss = manager.TestContainerConfigurations[0];
                Assert.Equal("NortaVio.DSS.MonitoringTool.Controller.Controls.DssControl", dss.ContainerType);
                Assert.Equal(new[] { "ocsp", "crl" }, dss.Tests);
                // DSS1 was written with UseDisplayNameAsUriPath true and is expected in Min mode.
                // DSS2 was written with false and is expected in Default mode.
                Assert.Equal(("SSDSS1", "https://127.0.0.1", "urn:DSS1", "user", "Min"), (dss.ContainerParams["SsDisplayName"], dss.ContainerParams["DssHostName"],
                    dss.ContainerParams["AppliesTo"], dss.ContainerParams["TestUserName"], dss.ContainerParams["MonitoringMode"]));
                Assert.Equal("Default", manager.TestContainerConfigurations[1].ContainerParams["MonitoringMode"]);
                // The migrated password has to decrypt to the original under the same machine
                // scope.
                Assert.Equal("p@ss", Unprotect(dss.ContainerParams["TestUserPassword"]));

                var ocsp = manager.TestsConfigurations.Single(t => t.TestName == "ocsp");
                Assert.Equal("NortaVio.DSS.MonitoringTool.Tester.Test.SimpleHttpAvailabilityTest", ocsp.TestType);
                // The old OcspAddress parameter is expected under the key Address after the type
                // changes to SimpleHttpAvailabilityTest.
                Assert.Equal("http://127.0.0.1:8090/ocsp", ocsp.TestParams["Address"]);
                Assert.Equal("NortaVio.DSS.MonitoringTool.Tester.Test.CrlTest", manager.TestsConfigurations.Single(t => t.TestName == "crl").TestType);
            }
        }

        [Fact]
        public void UnsupportedVersionExitsWithOneAndLogsTheReason()
        {
            // Version 2 in the default-mode file makes the migrator exit with 1 and write the
            // version, in brackets, to the log.
            Assert.Equal(1, Run(2));
            Assert.Contains("[2]", File.ReadAllText(Path.Combine(folder, "migrationLog.txt")));
        }
    }
}
