/*
 * Checks that a database accepts a connection, using the connection string that CaHelper supplies.
 * Init stores that string in a field, so it has to run before Test. Test opens and closes a
 * SqlConnection and sets Result.Completed only when that succeeds. On any failure it adds one
 * wrapped exception to ExceptionList instead of throwing.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{

    class RaDataBaseConnectionTest : NoParamsTestBase
    {

        private string connectionString;
    
        private readonly string displayName = "Тест подключения к БД Центра Регистрации УЦ";
        private readonly string friendlyDescription = Resources.RaDataBaseTestDescription;

        #region Methods

        public RaDataBaseConnectionTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration) 
            : base(configSettings, testConfiguration)
        {

        }

        public RaDataBaseConnectionTest()
        {
           
        }

        public override string GetFriendlyDescription()
        {
            return this.friendlyDescription;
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
            return this.displayName;
        }

        public override void Init()
        {
            // The first out value is discarded; only the connection string is kept for Test.
            CaHelper.GetRaDbConnectionString(out _, out connectionString);
        }

        public override void Test()
        {
            try
            {
                this.TestConnection(connectionString);
            }
            catch (Exception ex)
            {                
                // Catching every exception keeps a failed connection from stopping the run. The
                // original message is formatted into the resource text, and Result.Completed is
                // not set on this path.
                ExceptionList.Add(new Exception(string.Format(Resources.RaDataBaseTestLogError, ex.Message)));
            }
        }

        private void TestConnection(string connectionString)
        {
            using (var sqlCon = new SqlConnection { ConnectionString = connectionString })
            {          
                sqlCon.Open();
                
                // Reached only if Open returned without throwing. The Password key is removed from
                // the connection string before that string goes into the exception message.
                if( sqlCon.State == ConnectionState.Closed || sqlCon.State == ConnectionState.Broken )
                {
                    var safeConnectionString = new SqlConnectionStringBuilder(connectionString);
                    safeConnectionString.Remove("Password");
                    throw new InvalidOperationException(string.Format(Resources.DataBaseConnectError, safeConnectionString.ConnectionString));
                }

                sqlCon.Close();                             
                
                // Set only after the connection both opened and closed without an exception.
                Result.Completed = true;
            }  
        }
        #endregion

    }
}
