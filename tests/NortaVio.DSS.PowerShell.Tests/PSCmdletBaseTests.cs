/*
 * Runs the PowerShell command base classes against Mono's file-backed registry, which holds one
 * Signing Service instance "Main" (1/SignService). The assembly attribute points the commands at
 * TestManagerFactory. That factory supplies a SigningService registry manager and, per instance, a
 * configuration manager and an IIS manager built from the instance's site id and application name.
 * Small cmdlets defined here write what the base classes bound, so tests can read it from Invoke's
 * output and from Warnings. CmdletDataTests checks export-file round trips and tracing changes by
 * calling the base methods directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management.Automation;
using LightInject;
using Microsoft.Win32;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.Common.Utils.XmlTransforms;
using NortaVio.DSS.PowerShell.Common;
using NortaVio.DSS.PowerShell.Common.CmdLets;
using NortaVio.DSS.PowerShell.Common.CmdLets.ConfigurationMigration;
using NortaVio.DSS.PowerShell.Common.CmdLets.Instance;
using NortaVio.DSS.PowerShell.Common.CmdLets.Operations;
using NortaVio.DSS.PowerShell.Common.CmdLets.Tracing;
using NortaVio.DSS.PowerShell.Example;
using Xunit;

[assembly: ManagerFactory(typeof(NortaVio.DSS.PowerShell.Tests.TestManagerFactory))]

namespace NortaVio.DSS.PowerShell.Tests
{
    using PowerShell = System.Management.Automation.PowerShell;

    public class TestManagerFactory : PSManagerFactoryBase
    {
        protected override void RegisterServices(IServiceContainer container)
        {
            // Typed SigningService, the same application type whose key the test class writes.
            container.Register<DssRegistryManager>(f => new DatabaseRegistryManager { ApplicationType = DssApplicationType.SigningService });
        }

        protected override void RegisterInstanceServices(IServiceContainer container, DssRegistryManager registryManager)
        {
            // Any configuration manager: the operations-store commands only ask that there is one.
            container.Register<IInstanceConfigurationManager>(f => new XmlTransformConfigurationManager(null, false));
            // The site id is parsed as an int: "1" for instance 1/SignService; a non-numeric site
            // id would throw FormatException here.
            container.Register(f => new IISManagerBase(int.Parse(registryManager.SiteId), registryManager.ApplicationName));
        }
    }

    [Cmdlet("Connect", "DssOperationsStore")]
    public class ConnectOperationsStoreCmd : ConnectDssOperationStoreCmd
    {
        protected override string ServiceType => "SignService";

        /// <summary>
        /// Writes the connection string to the pipeline instead of storing it, so the command's
        /// result can be read from its output.
        /// </summary>
        protected override void SaveDbConnection(string connectonString) => WriteObject(connectonString);
    }

    /// <summary>Cmdlet of the instance: writes the identifier of the instance its managers belong to.</summary>
    public abstract class InstanceCmd : PSCmdletBase
    {
        /// <summary>
        /// The output tells a test which instance the base class bound, by default or by
        /// DisplayName.
        /// </summary>
        protected override void ProcessRecordOverride() => WriteObject(GetManager<DssRegistryManager>().InstanceUniqueId);
    }

    /// <summary>
    /// The Get and Set commands differ only in their verb, which decides whether the audit test
    /// expects a warning.
    /// </summary>
    [Cmdlet("Get", "DssTestInstance")] public class GetCmd : InstanceCmd { }

    [Cmdlet("Get", "DssSigningInstance")]
    public class GetInstanceCmd : GetInstanceBaseCmd
    {
        protected override DssApplicationType ApplicationType => DssApplicationType.SigningService;

        /// <summary>
        /// There is no instance manager; the listing test only checks that no exception escapes.
        /// </summary>
        protected override InstanceManagerBase GetInstanceManager() => null;
    }
    [Cmdlet("Set", "DssTestInstance")] public class SetCmd : InstanceCmd { }

    /// <summary>
    /// Mono keeps the registry in files: the tests use their own folder and write a Signing Service instance
    /// "Main" (1/SignService) as an installer does.
    /// </summary>
    public sealed class PSCmdletBaseTests : IDisposable
    {
        private const string BaseKey = @"SOFTWARE\Wow6432Node\NortaVio\DSS\SigningService";

        /// <summary>
        /// One folder for every test. The static constructor sets MONO_REGISTRY_PATH once, before
        /// any test touches the registry. Dispose deletes the folder after each test, so each
        /// constructor writes the instance again.
        /// </summary>
        private static readonly string RegistryPath = Path.Combine(Path.GetTempPath(), "nortavio-dss-ps-tests-registry");

        static PSCmdletBaseTests()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", RegistryPath);
        }

        public PSCmdletBaseTests()
        {
            // The key's default value names the default instance, and InstanceCount counts the
            // instances; tests change both to exercise binding.
            using (var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var key = root.CreateSubKey(BaseKey))
            {
                using (var instance = key.CreateSubKey("1/SignService"))
                {
                    instance.SetValue("DisplayName", "Main");
                }

                key.SetValue("InstanceCount", 1, RegistryValueKind.DWord);
                key.SetValue(string.Empty, "1/SignService");
            }
        }

        public void Dispose()
        {
            using (var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                root.DeleteSubKeyTree(BaseKey, false);
            }

            if (Directory.Exists(RegistryPath))
            {
                Directory.Delete(RegistryPath, true);
            }
        }

        /// <summary>
        /// Runs a cmdlet type without importing a module; the command is named after the class, not
        /// its Verb-Noun.
        /// </summary>
        private static PowerShell Command<T>() => PowerShell.Create().AddCommand(new CmdletInfo(typeof(T).Name, typeof(T)));

        [Fact]
        public void ExampleModuleSetsAndReadsTheInstanceConnectionStringProtected()
        {
            const string connection = "Data Source=127.0.0.1;Initial Catalog=DssSigning;Integrated Security=True";
            // Get must return the string as it was set, while the registry holds a byte array, so
            // the value is stored in a protected form.
            Command<SetDssRegistryPropertiesCmd>().AddParameter("DBConnection", connection).Invoke();

            Assert.Equal(connection, Command<GetDssRegistryPropertiesCmd>().Invoke().Single().BaseObject);
            using (var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var instance = root.OpenSubKey(BaseKey + @"\1/SignService"))
            {
                Assert.IsType<byte[]>(instance.GetValue("DbConnectionString"));
            }
        }

        [Fact]
        public void WithoutDisplayNameTheDefaultInstanceIsBound()
        {
            Assert.Equal("1/SignService", Command<GetCmd>().Invoke().Single().BaseObject);
        }

        [Fact]
        public void DisplayNameMustNameAnInstanceAndAnInstanceMustExist()
        {
            // An unknown DisplayName fails during parameter binding. With InstanceCount set to 0,
            // binding the default fails with an InvalidOperationException that names
            // SigningService.
            Assert.Throws<ParameterBindingException>(() => Command<GetCmd>().AddParameter("DisplayName", "Other").Invoke());

            using (var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var key = root.OpenSubKey(BaseKey, true))
            {
                key.SetValue("InstanceCount", 0, RegistryValueKind.DWord);
            }

            var e = Assert.Throws<InvalidOperationException>(() => Command<GetCmd>().Invoke());
            Assert.Contains("SigningService", e.Message);
        }

        [Fact]
        public void InstancesAreListedWithoutADefaultInstance()
        {
            using (var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var key = root.OpenSubKey(BaseKey, true))
            {
                // Removing the default value leaves no default instance; listing instances must
                // still not throw.
                key.DeleteValue(string.Empty);
            }

            Assert.Null(Record.Exception(() => Command<GetInstanceCmd>().Invoke()));
        }

        [Fact]
        public void ConnectOperationsStoreWithoutDBNameWarnsOfTheDefaultAndStopsAtSqlServer()
        {
            // The instance's application in IIS: the command takes the SQL login of its pool.
            string config = Path.Combine(Path.GetTempPath(), "nortavio-dss-ps-tests-applicationHost.config");
            // A minimal applicationHost.config with site id 1 and application /SignService,
            // matching instance 1/SignService; APPLICATIONHOST_CONFIG points the command to it.
            File.WriteAllText(config, "<configuration><system.applicationHost><sites><site name='Default Web Site' id='1'>" +
                "<application path='/SignService' /></site></sites></system.applicationHost></configuration>");
            Environment.SetEnvironmentVariable("APPLICATIONHOST_CONFIG", config);

            // The server is given as "host,port". The test expects the connection to end in an
            // InvalidOperationException, after a warning naming the default database
            // DssOperations.
            var ps = Command<ConnectOperationsStoreCmd>().AddParameter("SQLServerName", "127.0.0.1,1");

            Assert.Throws<InvalidOperationException>(() => ps.Invoke());
            Assert.Contains(ps.Warnings, w => w.EndsWith(": DssOperations"));
            File.Delete(config);
        }

        [Theory]
        [InlineData(typeof(GetCmd), false)]
        [InlineData(typeof(SetCmd), true)]
        public void EveryVerbButGetTestAndRestartIsAudited(Type cmdlet, bool audited)
        {
            // No notification manager factory is registered here, so an audit attempt ends in a warning
            // naming it, while the command itself completes.
            var ps = PowerShell.Create().AddCommand(new CmdletInfo(cmdlet.Name, cmdlet));

            // Both commands return the bound instance id; only the audited one adds a warning
            // naming NotificationManagerFactory.
            Assert.Equal("1/SignService", ps.Invoke().Single().BaseObject);
            Assert.Equal(audited, ps.Warnings.Any(w => w.Contains("NotificationManagerFactory")));
        }
    }

    /// <summary>What the commands write into an export file or a tracing configuration.</summary>
    public class CmdletDataTests
    {
        private class Migration : DssConfigurationMigrationBase
        {
            /// <summary>
            /// The finally removes the temp file even when reading it back throws.
            /// </summary>
            public DataTable RoundTrip(DataTable table)
            {
                string file = Path.GetTempFileName();
                File.WriteAllText(file, DataToString(new List<DataTable> { table }));
                try { return ReadDataFromFile(file).Single(); } finally { File.Delete(file); }
            }
        }

        private class Tracing : SetTracingBaseCmd
        {
            public void Apply(TracingConfiguration cfg) => ApplyChanges(cfg);
        }

        [Fact]
        public void ExportUnderCommaDecimalCultureImportsTheNumberBack()
        {
            var culture = CultureInfo.CurrentCulture;
            // ru-RU writes decimals with a comma. The decimal 1.5m must come back as the string
            // "1,5", so the read-back column holds text as written.
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            try
            {
                var table = new DataTable("Settings");
                table.Columns.Add("Rate", typeof(decimal));
                table.Rows.Add(1.5m);
                Assert.Equal("1,5", new Migration().RoundTrip(table).Rows[0][0]);
            }
            finally
            {
                // The culture is restored so that later tests on this thread are not affected.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SetTracingKeepsTheLogFilesNotPassed()
        {
            var cfg = new TracingConfiguration { ServiceModelListenerLogFile = "a.svclog", ServiceModelMessageLoggingListenerLogFile = "b.svclog" };
            // Only the source level is set; the two log-file properties that are not passed must
            // keep their values in cfg.
            new Tracing { ServiceModelListenerSourceLevel = SourceLevels.Verbose }.Apply(cfg);
            Assert.Equal("a.svclog", cfg.ServiceModelListenerLogFile);
            Assert.Equal("b.svclog", cfg.ServiceModelMessageLoggingListenerLogFile);
        }
    }
}
