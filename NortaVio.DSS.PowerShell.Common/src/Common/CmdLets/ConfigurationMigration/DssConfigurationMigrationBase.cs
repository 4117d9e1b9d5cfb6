/*
 * Moves configuration tables between a SQL Server database and a line-based, comma-separated text
 * format. ProcessRecordOverride stores the connection string that ReadDataFromDb and WriteDataToDb
 * use, so derived cmdlets must call it first. Export runs ReadDataFromDb and then DataToString.
 * Import runs ReadDataFromFile, which parses that same text, and then WriteDataToDb. Cell values
 * pass through Encode and Decode, so commas and line breaks inside data cannot break the layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Text;
using NortaVio.DSS.Common;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.ConfigurationMigration
{
    public abstract class DssConfigurationMigrationBase : PSCmdletBase
    {
        /// <summary>
        /// Set only by ProcessRecordOverride and null until it runs.
        /// </summary>
        private string connectionString;

        private const string PercentSign = "%";
        private const string EscapedPercentSign = "%25";
        private const string Comma = ",";
        private const string EscapedComma = "%2c";
        private const string LineSeparator = "\n";
        private const string EscapedLineSeparator = "%0a";
        private const string LineSeparator2 = "\r";
        private const string EscapedLineSeparator2 = "%0d";
        private const string Slash = "\\";
        private const string EscapedSlash = "%5c";

        protected override void ProcessRecordOverride()
        {
            base.ProcessRecordOverride();

            connectionString = GetManager<SqlConnectionStringBuilder>(null).ConnectionString;
        }

        /// <summary>
        /// Percent is replaced first so the escapes added afterwards are not escaped again; for
        /// example a,b\c becomes a%2cb%5cc and 5% becomes 5%25.
        /// </summary>
        private static string Encode(string str)
        {
            return str.Replace(PercentSign, EscapedPercentSign).Replace(Comma, EscapedComma).Replace(LineSeparator, EscapedLineSeparator).Replace(LineSeparator2, EscapedLineSeparator2).Replace(Slash, EscapedSlash);
        }

        /// <summary>
        /// Reverses Encode, restoring %25 last: a literal %2c is stored as %252c, which no earlier
        /// replacement matches, so it comes back as %2c and not as a comma.
        /// </summary>
        private static string Decode(string str)
        {
            return str.Replace(EscapedComma, Comma).Replace(EscapedLineSeparator, LineSeparator).Replace(EscapedLineSeparator2, LineSeparator2).Replace(EscapedSlash, Slash).Replace(EscapedPercentSign, PercentSign);
        }

        /// <summary>
        /// Only Guid columns keep their type in the file; every other column is tagged Object and
        /// is read back as a string column by GetColumnTypeByIdentifier.
        /// </summary>
        private static string GetColumnTypeIdentifier(DataColumn column)
        {
            return column.DataType == typeof(Guid) ? "Guid" : "Object";
        }

        private static Type GetColumnTypeByIdentifier(string columnTypeIdentifier)
        {
            return columnTypeIdentifier == "Guid" ? typeof(Guid) : typeof(string);
        }

        /// <summary>
        /// Doubles any closing bracket so the name stays one bracketed identifier, e.g. a]b becomes
        /// [a]]b].
        /// </summary>
        private static string QuoteTableName(string tableName)
        {
            return "[" + tableName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Opens one connection for all tables and loads each into a DataTable named as requested,
        /// in list order, with column types taken from the database.
        /// </summary>
        protected List<DataTable> ReadDataFromDb(List<string> tablesNames)
        {
            var dataTables = new List<DataTable>();

            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();

                foreach (var tableName in tablesNames)
                {
                    var dataTable = new DataTable(tableName);

                    using (var command = new SqlCommand())
                    {
                        command.Connection = conn;
                        command.CommandType = CommandType.Text;
                        command.CommandText = "SELECT * FROM [dbo]." + QuoteTableName(tableName);
                        using (var reader = command.ExecuteReader())
                        {
                            dataTable.Load(reader);
                        }
                    }

                    dataTables.Add(dataTable);
                }
            }

            return dataTables;
        }

        /// <summary>
        /// For each table it writes a name,rowcount line, a line of name:type column entries, one
        /// line per row, and a blank line. Example: table Users with an Id Guid column, a Name
        /// column and one row gives Users,1 then Id:Guid,Name:Object then the row, then an empty
        /// line.
        /// </summary>
        protected string DataToString(List<DataTable> dataTables)
        {
            var stringBuilder = new StringBuilder();

            foreach (var dataTable in dataTables)
            {
                stringBuilder.AppendLine(dataTable.TableName + "," + dataTable.Rows.Count);

                var columnsInfo = dataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ":" + GetColumnTypeIdentifier(c));
                stringBuilder.AppendLine(string.Join(",", columnsInfo));

                foreach (DataRow row in dataTable.Rows)
                {
                    // DBNull becomes NULL, so a real string NULL is written quoted as "NULL" to
                    // keep the two apart; booleans become true or false, other strings are
                    // encoded, and any other value goes through ToString and Encode.
                    var fields = row.ItemArray.Select(field => field is DBNull ? "NULL" : field is bool ? (((bool)field) ? "true" : "false") : field as string != null ? field as string == "NULL" ? "\"NULL\"" : Encode(field as string) : Encode(field.ToString()));
                    stringBuilder.AppendLine(string.Join(",", fields));
                }
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Parses the DataToString layout; empty lines and lines starting with # are skipped only
        /// where a table header is expected, which also consumes the blank line after each table.
        /// </summary>
        protected List<DataTable> ReadDataFromFile(string filename)
        {
            var configStrings = new Queue<string>(File.ReadAllLines(filename));
            const string nullString = "NULL";
            const string nullStringQuotes = "\"" + nullString + "\"";

            const string encodedNullString = nullStringQuotes;

            var dataTables = new List<DataTable>();

            while (configStrings.Count > 0)
            {
                var tableName = configStrings.Dequeue();
                if (string.IsNullOrEmpty(tableName) || tableName.StartsWith("#"))
                {
                    continue;
                }
                var tableNameRowsCountPair = tableName.Split(',');
                var tableNameStr = tableNameRowsCountPair[0];
                var rowsCount = int.Parse(tableNameRowsCountPair[1]);

                var dataTable = new DataTable(tableNameStr);

                var columnsInfo = configStrings.Dequeue().Split(',');
                foreach (var columnPair in columnsInfo)
                {
                    var pair = columnPair.Split(':');
                    dataTable.Columns.Add(pair[0]).DataType = GetColumnTypeByIdentifier(pair[1]);
                }

                // Exactly rowsCount lines are taken as rows; if the file ends earlier, Dequeue
                // throws InvalidOperationException.
                for (var index = 0; index < rowsCount; index++)
                {
                    var rowString = configStrings.Dequeue().Split(',');

                    // A row whose cell count differs from the column line is rejected; splitting
                    // on commas works because Encode escapes commas inside values.
                    if (rowString.Length != columnsInfo.Length)
                    {
                        throw new FormatException();
                    }

                    var row = new object[columnsInfo.Length];
                    for (var i = 0; i < columnsInfo.Length; i++)
                    {
                        var cell = rowString[i];
                        if (cell == nullString)
                        {
                            row[i] = DBNull.Value;
                        }
                        else if (cell == encodedNullString)
                        {
                            row[i] = nullString;
                        }
                        else if (dataTable.Columns[i].DataType == typeof(Guid))
                        {
                            // Guid columns must hold a parseable Guid or NULL; other columns are
                            // decoded to strings.
                            row[i] = Guid.Parse(cell);
                        }
                        else
                        {
                            row[i] = Decode(cell);
                        }
                    }

                    dataTable.Rows.Add(row);
                }
                dataTables.Add(dataTable);
            }

            return dataTables;
        }

        /// <summary>
        /// Replaces the contents of every given table in one transaction: all deletes, then all
        /// inserts, then Commit. An exception leaves the using block before Commit, so disposing
        /// the transaction rolls back every delete and insert.
        /// </summary>
        protected void WriteDataToDb(List<DataTable> dataTables)
        {
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();

                using (var transaction = conn.BeginTransaction())
                {
                    var tableNames = dataTables.Select(dt => dt.TableName).ToList();
                    // Tables are emptied in reverse list order and filled in list order, so if the
                    // list puts referenced tables before the tables that refer to them, neither
                    // step breaks a foreign key.
                    tableNames.Reverse();

                    foreach (var tableName in tableNames)
                    {
                        try
                        {
                            using (var command = new SqlCommand("DELETE FROM " + QuoteTableName(tableName), conn, transaction))
                            {
                                command.ExecuteNonQuery();
                            }
                        }
                        catch (Exception e)
                        {
                            var message = e.Message;
                            // A DELETE conflict in the server message is replaced with a hint that
                            // registered users or operators still exist.
                            if (message.Contains("Конфликт инструкции DELETE"))
                            {
                                message = "Возможная причина: существуют зарегистрированные пользователи или операторы.";
                            }

                            throw new InvalidOperationException("Произошла ошибка при удалении базы данных " + tableName + ". " + message);
                        }
                    }

                    foreach (var dataTable in dataTables)
                    {
                        // KeepIdentity inserts the identity values from the data instead of
                        // letting the server assign new ones; BatchSize equal to the row count
                        // sends each table as one batch.
                        var bulkCopy = new SqlBulkCopy(conn, SqlBulkCopyOptions.KeepIdentity, transaction)
                        {
                            BatchSize = dataTable.Rows.Count,
                            DestinationTableName = QuoteTableName(dataTable.TableName)
                        };

                        try
                        {
                            bulkCopy.WriteToServer(dataTable);
                        }
                        catch (Exception e)
                        {
                            throw new InvalidOperationException("Произошла ошибка при заполнении базы данных " + dataTable.TableName + ". " + e.Message);
                        }
                    }

                    transaction.Commit();
                }
            }
        }
    }
}
