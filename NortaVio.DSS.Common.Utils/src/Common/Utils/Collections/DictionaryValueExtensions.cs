using System.Collections.Generic;

namespace NortaVio.DSS.Common.Utils.Collections
{
    /// <summary>
    /// Чтение значений словаря параметров.
    /// </summary>
    public static class DictionaryValueExtensions
    {
        /// <summary>
        /// Строковое значение параметра; null, если параметр не задан.
        /// </summary>
        public static string GetStringValue(this IDictionary<string, string> dictionary, string key)
        {
            string value;
            return dictionary.TryGetValue(key, out value) ? value : null;
        }
    }
}
