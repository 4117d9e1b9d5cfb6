/*
 * Checks that the three registration-center Service Broker queues accept incoming messages by
 * reading is_receive_enabled from sys.service_queues for each queue. Init stores the RA database
 * connection string that Test needs, and Test combines the three per-queue results into
 * Result.Completed. Each disabled queue, missing row or connection error is recorded in
 * ExceptionList rather than thrown.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using System;
using System.Data;
using System.Data.SqlClient;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
	internal class RaQueuesStateTest 
		: NoParamsTestBase
    {
        #region Fields

        private string connectionString;

        private readonly string displayName = "Тест состояния очередей Центра Регистрации УЦ";

        private readonly string friendlyDescription = Properties.Resources.RaQueuesStateTestDescription;

        #endregion

        public RaQueuesStateTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
			: base(configSettings, testConfiguration)
		{
		    // pass
		}

		public RaQueuesStateTest()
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

		#endregion

		#region ITest

		public override void Init()
		{
			string databaseName;

			// The database name output is unused here; only connectionString is kept for Test.
			CaHelper.GetRaDbConnectionString(out databaseName, out connectionString);
		}

		public override void Test()
		{
			try
			{
				bool result = true;

				// The &= operator does not short-circuit, so each queue is queried and each
				// disabled one is logged; an exception from one query skips the queues after it.
				result &= TestQueueState("front");
				result &= TestQueueState("process");
				result &= TestQueueState("transmit");

				Result.Completed = result;
			}
			catch (Exception ex)
			{
				ExceptionList.Add(new Exception(string.Format(Properties.Resources.RaQueuesOverflowTestLogError, ex.Message)));
			}
		}

	    #endregion

		private bool TestQueueState(string queue)
		{
			using (var connection = new SqlConnection())
			{
				connection.ConnectionString = connectionString;

				connection.Open();

				if ((connection.State == ConnectionState.Closed) || (connection.State == ConnectionState.Broken))
				{
					// Если по каким-то причинам мы не подключились, то генерируем исключения, дабы конечный итог был запись ошибки в лог (хотя при таком стиле лучше использовать return) 
					throw new InvalidOperationException(string.Format(Properties.Resources.DataBaseConnectError, connectionString));
				}

				bool queueEnabled = false;

				// Запрос из ms-папки
				using (var command = new SqlCommand())
				{
					command.Connection = connection;

					// The queue name is passed as a parameter, so 'front' is matched against the
					// name 'queue/front'.
					command.CommandText = "SELECT is_receive_enabled FROM sys.service_queues WHERE name = @QueueName";

					command.Parameters.Add("@QueueName", SqlDbType.VarChar);
					command.Parameters["@QueueName"].Value = "queue/" + queue;
					
					SqlDataReader dataReader = command.ExecuteReader();

					// If no row comes back, no queue with that name was found; this is recorded
					// with the reader error message and the method returns false.
					if (dataReader.Read())
					{
						bool receiveEnabled = dataReader.GetBoolean(0);

						// The flag is already copied into receiveEnabled, so closing here does not
						// affect the result; Close is called again below, and SqlConnection allows
						// a repeated Close.
						connection.Close();

						if (receiveEnabled == false)
						{
							ExceptionList.Add(new Exception(string.Format(Properties.Resources.RaQueuesReseiveDeisabled, queue)));
						}
						 
						queueEnabled = receiveEnabled;
					}
					else
					{
						ExceptionList.Add(new Exception(Properties.Resources.CanNotExecuteSqlReader));
					}
				}

				connection.Close();

				return queueEnabled;
			}
		}
	}

}
