using System;
using System.Collections.Generic;

namespace NortaVio.DSS.MonitoringTool.Configuration
{
    /// <summary>
    /// Расширения над словарём конфигурации
    /// </summary>
    public static class ConfigurationDictionaryExtension
    {
        /// <summary>
        /// Сгененировать SS адрес сервера
        /// </summary>
        public static string GetSsAddress(this Dictionary<string, string> dssParams)
        {
            var host = dssParams.GetStringValue("DssHostName");
            var displayName = dssParams.GetStringValue("SsDisplayName");
            var serviceName = dssParams.GetStringValue("SsServiceName");

            // Parts are joined as they are, so a trailing slash on the host gives a double slash.
            return host + @"/" + displayName + @"/" + serviceName;
        }

        /// <summary>
        /// Сгенерировать название приложения для федансов
        /// </summary>
        public static string GetSsApplicationName(this Dictionary<string, string> dssParams)
        {
            return dssParams.GetStringValue("SsDisplayName");
        }

        /// <summary>
        /// Сгенерировать STS адрес сервера
        /// </summary>
        public static string GetStsAddress(this Dictionary<string, string> dssParams)
        {
            var host = dssParams.GetStringValue("DssHostName");
            var displayName = dssParams.GetStringValue("StsDisplayName");
            var serviceName = dssParams.GetStringValue("StsServiceName");

            return host + @"/" + displayName + @"/" + serviceName;
        }

        /// <summary>
        /// Сгенерировать STS-REST адрес сервера
        /// </summary>
        public static string GetStsRestAddress(this Dictionary<string, string> dssParams)
        {
            var host = dssParams.GetStringValue("DssHostName");
            var displayName = dssParams.GetStringValue("StsDisplayName");

            return host + @"/" + displayName;
        }

        /// <summary>
        /// Сгенерировать SS-REST адрес сервера
        /// </summary>
        public static string GetSsRestAddress(this Dictionary<string, string> dssParams)
        {
            var host = dssParams.GetStringValue("DssHostName");
            var displayName = dssParams.GetStringValue("SsDisplayName");

            return host + @"/" + displayName;
        }

        /// <summary>
        /// Сгенерировать адрес сервиса управления пользователями
        /// </summary>
        public static string GetUserManagementAddress(this Dictionary<string, string> dssParams)
        {
            var host = dssParams.GetStringValue("DssHostName");
            var displayName = dssParams.GetStringValue("StsDisplayName");

            // Shares the STS display name, so the user-management service is expected to sit under
            // the STS application.
            return host + @"/" + displayName + @"/UserManagement.svc";
        }

        /// <summary>
        /// Безопасно поулчить строчное значение
        /// </summary>
        /// <param name="defaultValue">Значение по умолчанию, если ключ не найден</param>
        public static string GetStringValueSafe(this Dictionary<string, string> dssParams, string key, string defaultValue = "")
        {
            if (!dssParams.TryGetValue(key, out var val))
                return defaultValue;

            return val;
        }

        /// <summary>
        /// Безопасно поулчить булевое значение
        /// </summary>
        /// <param name="defaultValue">Значение по умолчанию, если ключ не найден</param>
        public static bool GetBoolValueSafe(this Dictionary<string, string> dssParams, string key, bool defaultValue = false)
        {
            // A missing key and an unparsable value, for example "yes", both give defaultValue.
            if (!bool.TryParse(dssParams.GetStringValueSafe(key), out var res))
                return defaultValue;

            return res;
        }

        /// <summary>
        /// Безопасно поулчить целочисленное значение
        /// </summary>
        /// <param name="defaultValue">Значение по умолчанию, если ключ не найден</param>
        public static int GetIntValueSafe(this Dictionary<string, string> dssParams, string key, int defaultValue = 0)
        {
            // Text outside the int range, such as "99999999999", also falls back to defaultValue.
            if (!int.TryParse(dssParams.GetStringValueSafe(key), out var res))
                return defaultValue;

            return res;
        }

        #region GetValue

        /// <summary>
        /// Получить строное значение
        /// </summary>
        public static string GetStringValue(this Dictionary<string, string> dssParams, string key)
        {
            // This is the strict counterpart of GetStringValueSafe; the address builders above
            // depend on it throwing rather than returning empty text.
            if (!dssParams.TryGetValue(key, out var val))
                throw new KeyNotFoundException(key + @" not found in collection");

            return val;
        }

        /// <summary>
        /// Получить булевое значение
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public static bool GetBoolValue(this Dictionary<string, string> dssParams, string key)
        {
            var val = dssParams.GetStringValue(key);
            if (!bool.TryParse(val, out var res))
                throw new ArgumentException(@"Error casting param [" + key + "] with value [" + val + "] to bool");

            return res;
        }

        /// <summary>
        /// Получить целочисленное значение
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public static int GetIntValue(this Dictionary<string, string> dssParams, string key)
        {
            var val = dssParams.GetStringValue(key);
            if (!int.TryParse(val, out var res))
                throw new ArgumentException(@"Error casting param [" + key + "] with value [" + val + "] to int");

            return res;
        }

        #endregion
    }
}
