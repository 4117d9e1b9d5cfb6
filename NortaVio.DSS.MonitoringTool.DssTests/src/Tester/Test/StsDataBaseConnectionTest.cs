/*
 * Checks that the SQL Server database behind an identity service site can be opened. Init resolves
 * the connection string from the registry using the container's SiteId (default "1") and
 * StsDisplayName. Init must run before Test, which reads the stored string. Test opens and closes
 * a connection and marks the result completed on success. On failure it records an error whose
 * text shows the connection string with any password masked.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.Identity.Services.Managers;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class StsDataBaseConnectionTest : NoParamsTestBase
    {
        /// <summary>
        /// Set only by Init, and null until then.
        /// </summary>
        private string stsConnectionString;
        private readonly string displayName = "Тест подключения к БД Центра Идентификации DSS";
        private readonly string friendlyDescription = Resources.StsDbConnectionTestDescription;

        public StsDataBaseConnectionTest(TestContainerConfiguration configSettings,
            TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
        }

        public StsDataBaseConnectionTest() { }

        public override string GetFriendlyDescription()
        {
            return friendlyDescription;
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.AnalyticsService;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.Measured;
        }

        public override bool MinModeSupported()
        {
            return false;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        public override void Init()
        {
            string siteId;
            // A missing SiteId falls back to site "1", as in the certificate test.
            if (!ContainerSettings.ContainerParams.TryGetValue("SiteId", out siteId))
                siteId = "1";

            var registryManager = new StsRegistryManager();
            registryManager.Init(siteId, Configuration.ConfigurationDictionaryExtension.GetStringValue(ContainerSettings.ContainerParams,
                "StsDisplayName"));

            // An empty or missing connection string stops setup with an ArgumentException, so Test
            // never tries a blank connection.
            if (string.IsNullOrEmpty(registryManager.ConnectionString))
            {
                throw new ArgumentException(Resources.MissingDbConnectionStringError);
            }

            stsConnectionString = registryManager.ConnectionString;
        }

        public override void Test()
        {
            try
            {
                TestConnection(stsConnectionString);
            }
            catch (Exception e)
            {
                // The failure is wrapped with the masked connection string so no password reaches
                // the log; Result.Completed is not touched on this path.
                ExceptionList.Add(new Exception(string.Format(Resources.TestStsDbConnectionLogError, HidePassword(stsConnectionString)), e));
            }
        }

        private void TestConnection(string connectionString)
        {
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = connectionString;
            using (conn)
            {
                conn.Open();
                // Open throws on failure; this state check is a second guard, and it also ends in
                // the catch in Test.
                if (conn.State == ConnectionState.Closed || conn.State == ConnectionState.Broken)
                {
                    throw new InvalidOperationException(string.Format(Resources.DataBaseConnectError, HidePassword(connectionString))); ;
                }
                conn.Close();
                // Reached only after a successful open and close, so completion means the database
                // accepted the connection.
                Result.Completed = true;
            }
        }

        /// <summary>
        /// Rebuilds the connection string with its password replaced by asterisks; for example,
        /// "Server=s;Password=abc" comes back with Password=*****. Null is treated as empty, and a
        /// string the builder cannot parse yields an empty string instead of the raw text.
        /// </summary>
        private static string HidePassword(string connectionString)
        {
            try
            {
                var builder = new SqlConnectionStringBuilder(connectionString ?? string.Empty);
                if (!string.IsNullOrEmpty(builder.Password))
                    builder.Password = "*****";
                return builder.ConnectionString;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }
    }
}
