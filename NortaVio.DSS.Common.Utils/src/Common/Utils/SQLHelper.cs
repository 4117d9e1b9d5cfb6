/*
 * Runs parameterized SQL text against SQL Server using a connection string that the constructor
 * rewrites to turn on multiple active result sets. Each call opens its own connection and adds
 * every dictionary entry as a parameter by name. The connection is disposed before the call
 * returns, so calls share only the stored string.
 */
namespace NortaVio.DSS.Common.Utils
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public class SQLHelper
    {
        public SQLHelper(string connectionString)
        {
            var bldr = new SqlConnectionStringBuilder(connectionString);
            // Multiple active result sets are switched on whatever the input said, and the stored
            // value is the builder's rebuilt string rather than the text passed in.
            bldr.MultipleActiveResultSets = true;
            this.ConnectionString = bldr.ConnectionString;
        }

        public string ConnectionString { get; protected set; }

        public DataTable ExecuteSelectCmd(string cmd, IDictionary<string, object> cmdParameters)
        {
            DataTable resultTable = new DataTable();
            using (var connection = new SqlConnection(this.ConnectionString))
            {
                connection.Open();
                using (var dataAdapter = new SqlDataAdapter(cmd, connection))
                {
                    // A timeout of zero lets the select run without any time limit.
                    dataAdapter.SelectCommand.CommandTimeout = 0;
                    foreach (var parameter in cmdParameters.Keys)
                    {
                        // Keys become parameter names unchanged, so they must match the names in
                        // cmd; a null dictionary throws when Keys is read.
                        dataAdapter.SelectCommand.Parameters.AddWithValue(parameter, cmdParameters[parameter]);
                    }

                    dataAdapter.Fill(resultTable);
                }

                return resultTable;
            }
        }

        public int ExecuteNonQueryCmd(string cmd, IDictionary<string, object> cmdParameters)
        {
            using (var connection = new SqlConnection(this.ConnectionString))
            {
                connection.Open();
                using (var command = new SqlCommand(cmd, connection))
                {
                    foreach (var parameter in cmdParameters.Keys)
                    {
                        command.Parameters.AddWithValue(parameter, cmdParameters[parameter]);
                    }

                    // The result is the row count that ExecuteNonQuery reports for the command.
                    return command.ExecuteNonQuery();
                }
            }
        }
    }
}
