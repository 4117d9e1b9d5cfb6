/*
 * Reads and writes one configuration row per service type in the SQL Server table Configuration,
 * storing the service type as its integer value. Each call opens and disposes its own connection,
 * so the provider keeps only the connection string and the type.
 */
using System;
using System.Data.SqlClient;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Поставщик конфигурации, хранящейся в таблице Configuration базы данных:
    /// по строке на тип конфигурации (ServiceType, Configuration, ConfigurationVersion, ModifyDate).
    /// </summary>
    public class DbConfigurationProvider : IConfigurationProvider
    {
        private readonly string connectionString;
        private readonly ServiceConfigurationType serviceType;

        public DbConfigurationProvider(string connectionString, ServiceConfigurationType serviceType)
        {
            this.connectionString = connectionString;
            this.serviceType = serviceType;
        }

        public InstanceConfiguration LoadConfiguration()
        {
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand("SELECT Configuration, ConfigurationVersion, ModifyDate FROM Configuration WHERE ServiceType = @type", connection))
            {
                command.Parameters.AddWithValue("@type", (int)serviceType);
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // If there is no row for this service type, a new configuration with IsNew set
                    // is returned.
                    if (!reader.Read())
                    {
                        return new InstanceConfiguration();
                    }

                    // Columns come back as data (0), version (1) and date (2), but the constructor
                    // takes data, date, version, so index 2 is passed before index 1. Only
                    // ModifyDate is checked for DBNull, and because it is read with GetString it
                    // must be a text column.
                    return new InstanceConfiguration(reader.GetString(0), reader.IsDBNull(2) ? null : reader.GetString(2), reader.GetInt32(1));
                }
            }
        }

        public void SaveConfiguration(InstanceConfiguration configuration)
        {
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand(
                "UPDATE Configuration SET Configuration = @data, ConfigurationVersion = @version, ModifyDate = @date WHERE ServiceType = @type; " +
                "IF @@ROWCOUNT = 0 INSERT INTO Configuration (ServiceType, Configuration, ConfigurationVersion, ModifyDate) VALUES (@type, @data, @version, @date)", connection))
            {
                command.Parameters.AddWithValue("@type", (int)serviceType);
                command.Parameters.AddWithValue("@data", configuration.CurrentData);
                command.Parameters.AddWithValue("@version", configuration.ConfigurationVersion);
                // A null date is sent as DBNull, because a parameter whose value is null is not
                // passed to SQL Server as NULL.
                command.Parameters.AddWithValue("@date", (object)configuration.LastModifiedDate ?? DBNull.Value);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
