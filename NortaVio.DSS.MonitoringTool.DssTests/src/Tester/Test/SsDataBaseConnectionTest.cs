/*
 * Checks that the signature service database accepts a SQL connection. Init resolves the
 * connection string through SignServerRegManager, using site "1" when no SiteId is given, and
 * throws when the string is empty. Init must run before Test, which opens the connection with the
 * stored string. Result.Completed becomes true only after a successful open and close. Any failure
 * goes to ExceptionList, with the password masked in its message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.SignatureServer.Managers.Configuration;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class SsDataBaseConnectionTest : NoParamsTestBase
    {
        private readonly string displayName = "Тест подключения к БД Сервиса Подписи DSS";

        private readonly string friendlyDescription = Resources.SignServerDbConnectionTestDescription;

        /// <summary>
        /// Filled only by Init; Test uses it as stored.
        /// </summary>
        private string ssConnectionsString;

        public SsDataBaseConnectionTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
        }

        public SsDataBaseConnectionTest()
        {
        }

        public override string GetFriendlyDescription()
        {
            return friendlyDescription;
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.SignService;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.SignService;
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
            if (!ContainerSettings.ContainerParams.TryGetValue("SiteId", out var siteId))
            {
                siteId = "1";
            }

            var regManager = new SignServerRegManager();
            regManager.Init(siteId, ContainerSettings.ContainerParams.GetStringValue("SsDisplayName"), false);
            if (string.IsNullOrEmpty(regManager.ConnectionString))
            {
                throw new ArgumentException(Resources.MissingDbConnectionStringError);
            }

            ssConnectionsString = regManager.ConnectionString;
        }

        public override void Test()
        {
            try
            {
                TestConnection(ssConnectionsString);
            }
            catch (Exception e)
            {
                // Result.Completed is not set on this path; the error text shows the connection
                // string with its password masked.
                ExceptionList.Add(new Exception(
                    string.Format(Resources.TestSignServerDbConnectionLogError, HidePassword(ssConnectionsString)), e));
            }
        }

        private void TestConnection(string connectionString)
        {
            using (var connection = new SqlConnection { ConnectionString = connectionString })
            {
                connection.Open();

                // Guards against Open returning without an exception while the connection is still
                // unusable.
                if (connection.State == ConnectionState.Closed || connection.State == ConnectionState.Broken)
                {
                    throw new InvalidOperationException(
                        string.Format(Resources.DataBaseConnectError, HidePassword(connectionString)));
                }

                connection.Close();
                // The only place this test marks itself completed.
                Result.Completed = true;
            }
        }

        /// <summary>
        /// Parses the string with SqlConnectionStringBuilder and replaces any non-empty password
        /// with asterisks. If the string cannot be parsed, it returns an empty string, so the raw
        /// value never reaches the message.
        /// </summary>
        private static string HidePassword(string connectionString)
        {
            try
            {
                var builder = new SqlConnectionStringBuilder(connectionString);
                if (!string.IsNullOrEmpty(builder.Password))
                {
                    builder.Password = "******";
                }

                return builder.ConnectionString;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }
    }
}
