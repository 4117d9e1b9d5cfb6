using System.Data.SqlClient;

using Microsoft.Win32;

namespace NortaVio.DSS.MonitoringTool.Tester
{
    /// <summary>
    /// Строки подключения к БД Центра Сертификации (CA) и Центра Регистрации (RA) УЦ из их настроек в реестре
    /// (HKLM\SOFTWARE\Wow6432Node\NortaVio\CC2\{CA|RA}, значение ConnectionString).
    /// </summary>
    public static class CaHelper
    {
        private const string RegistryEntryPath = @"SOFTWARE\Wow6432Node\NortaVio\CC2\";

        private const string ConnectionStringValueName = "ConnectionString";

        /// <summary>
        /// Строка подключения к БД CA; null, если CA не настроен.
        /// </summary>
        public static string GetCaDbConnectionString()
        {
            return GetConnectionString("CA");
        }

        /// <summary>
        /// Строка подключения к БД RA и имя этой БД; null в обоих, если RA не настроен.
        /// </summary>
        public static void GetRaDbConnectionString(out string databaseName, out string connectionString)
        {
            connectionString = GetConnectionString("RA");
            databaseName = connectionString == null ? null : new SqlConnectionStringBuilder(connectionString).InitialCatalog;
        }

        private static string GetConnectionString(string component)
        {
            using (RegistryKey rootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (RegistryKey entry = rootKey.OpenSubKey(RegistryEntryPath + component))
            {
                return entry?.GetValue(ConnectionStringValueName) as string;
            }
        }
    }
}
