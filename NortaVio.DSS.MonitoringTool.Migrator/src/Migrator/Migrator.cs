/*
 * Console entry point that converts the monitoring tool's old-format configuration files into the
 * new format, once for the Default and once for the Min monitoring mode. For each mode it reads
 * the file name from the tool's exe.config app settings and writes the embedded default template
 * under that name. It then loads the old data from the same name with .old appended, copies mail,
 * web service, interval, DSS instance and test settings across, and saves. Outcomes and exception
 * chains go to migrationLog.txt in the application directory, and the exit code reports overall
 * success.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using NortaVio.DSS.MonitoringTool;
using NortaVio.DSS.MonitoringTool.Configuration;
using MTConfig = NortaVio.DSS.MonitoringTool.Configuration;
using MTConfigOld = NortaVio.DSS.MonitoringTool.Migrator.ConfigurationOld;

namespace NortaVio.DSS.MonitoringTool.Migrator
{
    internal class Migrator
    {
        /// <summary>
        /// Migrates Default mode first and Min mode second, stopping at the first failure.
        /// Exit code 0 means both succeeded and 1 means one failed; the log file holds the reason.
        /// </summary>
        static int Main(string[] args)
        {
            // The config file is looked up beside the migrator's own assembly and opened as a
            // mapped exe configuration. It is therefore the monitoring tool's settings, not the
            // migrator's, that are read and saved.
            var appLocation = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            var currentConfiguration = ConfigurationManager.OpenMappedExeConfiguration(
                                         new ExeConfigurationFileMap
                                         {
                                             ExeConfigFilename = Path.Combine(appLocation, "NortaVio.DSS.MonitoringTool.exe.config")
                                         }, ConfigurationUserLevel.None);

            if (!PerformMigrationForMode(appLocation, currentConfiguration, nameof(MonitoringMode.Default)))
            {
                return 1;
            }
            if (!PerformMigrationForMode(appLocation, currentConfiguration, nameof(MonitoringMode.Min)))
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Returns false instead of throwing. Any failure in the steps below, including the file
        /// writes, is caught and logged, so Main can stop before the next mode.
        /// </summary>
        private static bool PerformMigrationForMode(string directory, System.Configuration.Configuration configuration, string mode)
        {
            try
            {
                // The key is built from the mode name, e.g. DefaultModeConfigFileName. A value of
                // config.xml makes the old data come from config.xml.old and the new file go to
                // config.xml. A missing key gives an empty name.
                var filename = TryGetStringValue(configuration.AppSettings,
                                            string.Format("{0}ModeConfigFileName", mode), "");
                string oldfileName = Path.Combine(directory, filename + ".old");
                string newFileName = Path.Combine(directory, filename);
                // Writing the same value back and saving with ConfigurationSaveMode.Full leaves
                // the key present in the tool's config, even when it was absent and read as empty.
                SetStringValue(configuration.AppSettings, string.Format("{0}ModeConfigFileName", mode), filename);
                configuration.Save(ConfigurationSaveMode.Full);
                MTConfigOld.MonitoringToolConfigurationManager oldConfigurationManager;
                MonitoringToolConfigurationManager newConfigurationManager;
                GetManagers(oldfileName, newFileName, out oldConfigurationManager, out newConfigurationManager);
                ConfigurationManagerMigration(oldConfigurationManager, newConfigurationManager);
                // The log is overwritten for each mode. After a full run it holds the Min mode
                // result, and after a failure it holds only the failing mode's messages.
                File.WriteAllText(Path.Combine(directory, "migrationLog.txt"), "Миграция успешно выполнена");
                return true;
            }
            catch (Exception migrationEx)
            {
                // Messages run from outermost to innermost, each preceded by two newlines. For
                // example, outer A with inner B gives \n\nA\n\nB.
                var aggregatedMessage = GetAllInnerExceptionMessages(migrationEx).Aggregate(string.Empty,
                    (s, s1) => s + "\n\n" + s1);
                File.WriteAllText(Path.Combine(directory, "migrationLog.txt"), aggregatedMessage);
                return false;
            }
        }

        /// <summary>
        /// Returns defaultValue when no key matches paramName ignoring case; otherwise it returns
        /// the stored value.
        /// </summary>
        private static string TryGetStringValue(AppSettingsSection appSettings, string paramName, string defaultValue = "")
        {
            if (!appSettings.Settings.AllKeys.Any(x => x.Equals(paramName, StringComparison.InvariantCultureIgnoreCase)))
                return defaultValue;

            return appSettings.Settings[paramName].Value;
        }

        /// <summary>
        /// Removing a matching entry first makes the call replace the value rather than add a
        /// second entry.
        /// </summary>
        private static void SetStringValue(AppSettingsSection appSettings, string paramName, string value)
        {
            if (appSettings.Settings.AllKeys.Any(x => x.Equals(paramName, StringComparison.InvariantCultureIgnoreCase)))
                appSettings.Settings.Remove(paramName);
            appSettings.Settings.Add(new KeyValueConfigurationElement(paramName, value));
        }

        /// <summary>
        /// The embedded NewDefaultConfig template is written to the new path, replacing whatever
        /// was there. The new manager therefore loads that template, and the migration overwrites
        /// only the values it copies. The old manager reads the .old file.
        /// </summary>
        private static void GetManagers(string oldfilePath, string newFilePath, out MTConfigOld.MonitoringToolConfigurationManager oldConfigurationManager,
            out MonitoringToolConfigurationManager newConfigurationManager)
        {
            var defaultConfig = Properties.Resources.NewDefaultConfig;
            File.WriteAllText(newFilePath, defaultConfig);
            oldConfigurationManager = new MTConfigOld.MonitoringToolConfigurationManager(oldfilePath);
            newConfigurationManager = new MonitoringToolConfigurationManager(newFilePath);
        }

        /// <summary>
        /// Throws with the loader's joined error messages when the old file fails to load. It also
        /// throws for any stored version other than 1, in both cases before touching the new
        /// configuration.
        /// </summary>
        private static void ConfigurationManagerMigration(MTConfigOld.MonitoringToolConfigurationManager oldConfigurationManager,
                                MonitoringToolConfigurationManager newConfigurationManager)
        {
            //загружаем конфигурацию заданного формата
            if (!oldConfigurationManager.LoadConfiguration())
                throw new Exception(string.Join("\r\n", oldConfigurationManager.Errors.Select(x => x.Message)));
            var currentVersion = oldConfigurationManager.GetCurrentVersion();
            if (currentVersion != 1)
                throw new Exception(string.Format("Неподдерживамая версия конфигурации [{0}]", currentVersion));

            // Loads the template written by GetManagers, so any setting not assigned below keeps
            // the template's value.
            newConfigurationManager.LoadConfiguration();

            // The mail section is rebuilt field by field with an empty MailLogDict. The old
            // per-log flags are not copied as such but are turned into dictionary entries below.
            newConfigurationManager.MailConfiguration = new SmtpMonitoringConfiguration()
            {
                MailLogDict = new Dictionary<string, List<int>>(),
                SendTo = oldConfigurationManager.MailConfiguration.SendTo,
                SmtpDefaultCredentials = oldConfigurationManager.MailConfiguration.SmtpDefaultCredentials,
                SmtpEnableSsl = oldConfigurationManager.MailConfiguration.SmtpEnableSsl,
                SmtpFrom = oldConfigurationManager.MailConfiguration.SmtpFrom,
                SmtpHost = oldConfigurationManager.MailConfiguration.SmtpHost,
                SmtpPassword = oldConfigurationManager.MailConfiguration.SmtpPassword,
                SmtpPort = oldConfigurationManager.MailConfiguration.SmtpPort,
                SmtpSubjectHeader = oldConfigurationManager.MailConfiguration.SmtpSubjectHeader,
                SmtpUsername = oldConfigurationManager.MailConfiguration.SmtpUsername,
                TryCount = oldConfigurationManager.MailConfiguration.TryCount,
                WarningDelta = oldConfigurationManager.MailConfiguration.WarningDelta,
                WarningScale = oldConfigurationManager.MailConfiguration.WarningScale
            };
            // Each enabled log flag in the old settings adds one MailLogDict entry, keyed by a log
            // name and carrying the matching old exception list; disabled logs get no key. With
            // only MailSsLog and MailSystemLog set, the dictionary ends with two entries.
            if (oldConfigurationManager.MailConfiguration.MailSsLog)
                newConfigurationManager.MailConfiguration.MailLogDict.Add("NortaVio-DSS-SignServer/Admin",
                    oldConfigurationManager.MailConfiguration.MailSsExceptions);
            if (oldConfigurationManager.MailConfiguration.MailStsLog)
                newConfigurationManager.MailConfiguration.MailLogDict.Add("NortaVio-DSS-IdentityService/Admin",
                    oldConfigurationManager.MailConfiguration.MailStsExceptions);
            if (oldConfigurationManager.MailConfiguration.MailFrontendLog)
                newConfigurationManager.MailConfiguration.MailLogDict.Add("NortaVio-DSS-Frontend/Admin",
                    oldConfigurationManager.MailConfiguration.MailFrontendExceptions);
            if (oldConfigurationManager.MailConfiguration.HealthMonitorLog)
                newConfigurationManager.MailConfiguration.MailLogDict.Add("NortaVio-DSS-HealthMonitor/Admin",
                    oldConfigurationManager.MailConfiguration.MailHealthMonitorExceptions);
            if (oldConfigurationManager.MailConfiguration.MailApplicationLog)
                newConfigurationManager.MailConfiguration.MailLogDict.Add("application",
                    oldConfigurationManager.MailConfiguration.MailApplicationExceptions);
            if (oldConfigurationManager.MailConfiguration.MailSystemLog)
                newConfigurationManager.MailConfiguration.MailLogDict.Add("system",
                    oldConfigurationManager.MailConfiguration.MailSystemExceptions);
            if (oldConfigurationManager.MailConfiguration.MailAsmLog)
                newConfigurationManager.MailConfiguration.MailLogDict.Add("NortaVio-DSS-AutoSigner/Admin",
                    oldConfigurationManager.MailConfiguration.MailAsmExceptions);

            newConfigurationManager.EnableMail = oldConfigurationManager.EnableMail;
            newConfigurationManager.EnableWebService = oldConfigurationManager.EnableWebService;
            newConfigurationManager.TestingDeltaMinutes = oldConfigurationManager.TestingDeltaMinutes;
            newConfigurationManager.WebServiceAddress = oldConfigurationManager.WebServiceAddress;

            // Both lists are replaced rather than appended to, so the template's containers and
            // tests are dropped. Each old DSS instance becomes one container and each old test
            // becomes one test entry, in the same order.
            newConfigurationManager.TestContainerConfigurations = new List<TestContainerConfiguration>();
            foreach (var dss in oldConfigurationManager.DssConfigurations)
            {
                newConfigurationManager.TestContainerConfigurations.Add(CreateTestContainerConfig(dss));
            }

            newConfigurationManager.TestsConfigurations = new List<TestConfiguration>();
            foreach (var test in oldConfigurationManager.TestsConfigurations)
            {
                newConfigurationManager.TestsConfigurations.Add(SwitchTestType(test));
            }

            // A failed save throws with the manager's aggregated errors, which the caller writes
            // to the log.
            if (!newConfigurationManager.SaveConfiguration())
                throw new Exception(newConfigurationManager.AggregatedErrorMessage);
        }

        /// <summary>
        /// Every old DSS instance becomes a container of the DssControl type. Its test list is
        /// carried over and its connection values are stored as string parameters.
        /// </summary>
        private static TestContainerConfiguration CreateTestContainerConfig(DssInstanceConfiguration dss)
        {
            TestContainerConfiguration testContainerConfig = new TestContainerConfiguration()
            {
                Active = dss.Active,
                ContainerName = dss.DssName,
                Tests = dss.Tests,
                ContainerType = typeof(NortaVio.DSS.MonitoringTool.Controller.Controls.DssControl).FullName,
                ContainerParams = new Dictionary<string, string>()
            };
            // Compares string forms of a bool; "True" maps to Min mode and anything else
            // to Default.
            testContainerConfig.ContainerParams["MonitoringMode"] = dss.UseDisplayNameAsUriPath.ToString() == true.ToString() ? nameof(MonitoringMode.Min) : nameof(MonitoringMode.Default);
            testContainerConfig.ContainerParams["DssName"] = dss.DssName;
            testContainerConfig.ContainerParams["TestUserName"] = dss.TestUserName;
            // The test password is stored encrypted by ProtectString, which can be reversed only
            // on this machine. An empty password stays empty.
            testContainerConfig.ContainerParams["TestUserPassword"] = MonitoringHelper.ProtectString(dss.TestUserPassword);
            testContainerConfig.ContainerParams["DssHostName"] = dss.DssHostName;
            testContainerConfig.ContainerParams["SsDisplayName"] = dss.SsDisplayName;
            testContainerConfig.ContainerParams["StsDisplayName"] = dss.StsDisplayName;
            testContainerConfig.ContainerParams["SsServiceName"] = dss.SsServiceName;
            testContainerConfig.ContainerParams["StsServiceName"] = dss.StsServiceName;
            testContainerConfig.ContainerParams["FrontendDisplayName"] = dss.FrontendDisplayName;
            testContainerConfig.ContainerParams["AppliesTo"] = dss.AppliesTo;
            testContainerConfig.ContainerParams["SsEndpoint"] = dss.SsEndpoint;
            testContainerConfig.ContainerParams["StsEndpoint"] = dss.StsEndpoint;
            testContainerConfig.Tests = testContainerConfig.Tests;
            return testContainerConfig;
        }

        /// <summary>
        /// The test name and parameters are carried over. The type becomes the namespace-qualified
        /// class name; e.g. cutting TSP's string at its first comma gives
        /// NortaVio.DSS.MonitoringTool.Tester.Test.TspTest.
        /// </summary>
        private static TestConfiguration SwitchTestType(TestInstanceConfiguration testConfig)
        {
            var config = new TestConfiguration();
            config.TestName = testConfig.TestName;
            config.TestParams = testConfig.TestParams;
            // Reference comparison suffices because TestType instances are a fixed set of static
            // fields. OCSP tests are turned into HTTP availability tests, with the OcspAddress
            // parameter value also stored under Address.
            if (testConfig.TestType == MTConfigOld.TestType.OCSP)
            {
                config.TestType = "NortaVio.DSS.MonitoringTool.Tester.Test.SimpleHttpAvailabilityTest";
                config.TestParams["Address"] = testConfig.TestParams["OcspAddress"];
                return config;
            }

            config.TestType = testConfig.TestType.GetClassName().Split(new char[] { ',' })[0];
            return config;
        }

        /// <summary>
        /// Walks the InnerException chain from the outermost exception inward. The list is never
        /// empty, since the top message is added first.
        /// </summary>
        private static List<string> GetAllInnerExceptionMessages(Exception ex)
        {
            List<string> result = new List<string>();
            result.Add(ex.Message);
            var innerEx = ex;
            while (innerEx.InnerException != null)
            {
                innerEx = innerEx.InnerException;
                result.Add(innerEx.Message);
            }

            return result;
        }
    }
}
