/*
 * Checks whether Service Broker is enabled on the registration-center database. Init obtains both
 * the database name and the connection string from CaHelper, and Test must run afterwards because
 * it uses both. Test connects, looks the database up by name in sys.databases and copies
 * is_broker_enabled into Result.Completed. A missing row or any exception is added to
 * ExceptionList instead of being thrown.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using System;
using System.Data;
using System.Data.SqlClient;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class RaServiceBrokerTest
		: NoParamsTestBase
	{
		#region Fields

		private string connectionString;

		/// <summary>
		/// The database name is filled by Init and used as the lookup key in sys.databases.
		/// </summary>
		private string initialCatalog;

		private readonly string displayName = "Тест компонента Service Broker Центра Регистрации УЦ";

		private readonly string friendlyDescription = Properties.Resources.RaServiceBrokerTestDescription;

		#endregion
		
        public RaServiceBrokerTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
			: base(configSettings, testConfiguration)
		{
			// pass
		}

		public RaServiceBrokerTest()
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
            return LicenceTestType.CaRa;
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

        #region ITest implementation

	    public override void Init()
	    {
	        CaHelper.GetRaDbConnectionString(out initialCatalog, out connectionString);
	    }

	    public override void Test()
		{
			try
			{
				using (var connection = new SqlConnection())
				{
					connection.ConnectionString = connectionString;

					connection.Open();

					if ((connection.State == ConnectionState.Closed) || (connection.State == ConnectionState.Broken))
					{
						// Если по каким-то причинам не подключились, то генерируем исключения,	дабы конечный итог был запись ошибки в лог 
						// (хотя при таком стиле лучше использовать return) 
						throw new InvalidOperationException(string.Format(Properties.Resources.DataBaseConnectError, connectionString));
					}

					// Запрос из ms-папки 
					using (var command = new SqlCommand())
					{
                        command.Connection = connection;

                        // sys.databases is a server-wide view, so the query works from whichever
                        // database the connection opens, and a name that is absent from the server
                        // yields no row.
                        command.CommandText =
                            "SELECT is_broker_enabled FROM sys.databases WHERE name = @InitialCatalog";

						command.Parameters.Add("@InitialCatalog", SqlDbType.VarChar);

						command.Parameters["@InitialCatalog"].Value = initialCatalog;

						SqlDataReader dataReader = command.ExecuteReader();

						if (dataReader.Read())
						{
							// Completed mirrors the flag directly, so a disabled broker gives
							// false without adding an entry to ExceptionList.
							Result.Completed = dataReader.GetBoolean(0) == true;
						}
						else
						{
							// When no row matches, Completed is left untouched and the reader
							// error is recorded.
							ExceptionList.Add(new Exception(Properties.Resources.CanNotExecuteSqlReader));
						}
					}

					connection.Close();
				}
			}
			catch (Exception ex)
			{
                ExceptionList.Add(new Exception(string.Format(Properties.Resources.RaServiceBrokerTestError, ex.Message)));
			}
		}

        #endregion

	    #endregion
	}
}
