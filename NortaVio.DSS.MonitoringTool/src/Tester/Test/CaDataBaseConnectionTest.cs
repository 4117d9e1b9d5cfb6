/*
 * Checks that the certification authority database accepts a connection. Test fetches a connection
 * string from CaHelper on every run, opens a SqlConnection with it and marks the result completed
 * only when the open succeeds. Failures at any step, including a missing connection string, are
 * caught in Test and recorded in ExceptionList as a formatted message, so callers see errors as
 * list entries rather than as exceptions.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using System;
using System.Data;
using System.Data.SqlClient;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class CaDataBaseConnectionTest
        : NoParamsTestBase
    {
        #region Fields

        private readonly string displayName = "Тест подключения к БД Центра Сертификации УЦ";

        private readonly string friendlyDescription = Properties.Resources.CaDataBaseTestDescription;

        #endregion

        public CaDataBaseConnectionTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
            // pass
        }

        public CaDataBaseConnectionTest()
        {
            // Для десериализации
        }

        #region BaseClass implementation

        public override string GetFriendlyDescription()
        {
            return friendlyDescription;
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.CaCa;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.Default;
        }

        public override bool MinModeSupported()
        {
            return false;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        #endregion

        #region ITest implementation

        public override void Init()
		{
			// Все делается в test, считывание стркоки больше нет смысла, т.к. из конфига все считается снова
		}

		public override void Test()
		{
		    try
		    {
		        string connectionString = CaHelper.GetCaDbConnectionString();

		        // A null string is turned into an exception so it goes through the same catch
		        // block as connection errors and lands in ExceptionList with the common error
		        // format.
		        if (connectionString == null)
		        {
		            throw new Exception(Properties.Resources.CanNotGetCaConnectionString);
		        }

		        TestConnection(connectionString);
		    }
		    catch (Exception ex)
		    {
		        // The caught exception is replaced by a new one that carries only its message
		        // inside the resource format, so the stack trace and inner exception are not kept.
		        ExceptionList.Add(new Exception(string.Format(Properties.Resources.CaDataBaseTestLogError, ex.Message)));
		    }
		}

		#endregion

		private void TestConnection(string connectionString)
		{
			using (var connection = new SqlConnection())
			{
				connection.ConnectionString = connectionString;

				// Open throws on failure, and the catch in Test records that; the state check
				// below covers an open that returns without throwing yet leaves the connection
				// unusable.
				connection.Open();

				if ((connection.State == ConnectionState.Closed) || (connection.State == ConnectionState.Broken))
				{
					// Если по каким-то причинам мы не подключились, то генерируем исключения, дабы конечный итог был запись ошибки в лог (хотя при таком стиле лучше использовать return) 
					throw new InvalidOperationException(string.Format(Properties.Resources.DataBaseConnectError, connectionString));
				}

				connection.Close();

				// This is the only place Completed is set, so every failing path leaves it at its
				// prior value.
				Result.Completed = true;
			}
		}
	}
}
