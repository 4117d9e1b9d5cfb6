using System.Text.RegularExpressions;

namespace NortaVio.DSS.Identity.Helpers
{
    /// <summary>
    /// Вспомогательные методы для компонентов различительного имени.
    /// </summary>
    public static class RdnHelper
    {
        private static readonly Regex OidRegex = new Regex(@"^[0-2](\.(0|[1-9][0-9]*))+$", RegexOptions.Compiled);

        /// <summary>
        /// Проверяет формат объектного идентификатора (например, 2.5.4.3).
        /// </summary>
        public static bool IsValidOid(string oid)
        {
            return !string.IsNullOrEmpty(oid) && OidRegex.IsMatch(oid);
        }
    }
}
