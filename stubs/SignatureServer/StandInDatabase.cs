// Stand-in for the signature server's SQL Server databases, shared by the stand-ins of its assemblies.
// A connection string whose AttachDbFilename names a JSON file is read from that file (one property a table);
// any other connection string goes to SQL Server, which is not here.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using Newtonsoft.Json.Linq;

namespace NortaVio.DSS.Stubs.SignatureServer
{
    internal static class StandInDatabase
    {
        public static JObject Open(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            if (string.IsNullOrEmpty(builder.AttachDBFilename))
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                }

                throw new NotSupportedException("The stand-in reads its databases from AttachDbFilename files only.");
            }

            return JObject.Parse(File.ReadAllText(builder.AttachDBFilename));
        }

        public static List<T> Table<T>(JObject database, string name)
        {
            return database[name]?.ToObject<List<T>>() ?? new List<T>();
        }
    }
}
