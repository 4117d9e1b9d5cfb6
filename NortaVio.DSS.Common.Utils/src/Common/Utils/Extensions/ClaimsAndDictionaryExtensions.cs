using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;

namespace NortaVio.DSS.Common.Utils.Extensions
{
    /// <summary>
    /// Расширения для утверждений и словарей параметров.
    /// </summary>
    public static class ClaimsAndDictionaryExtensions
    {
        /// <summary>
        /// Возвращает значение первого утверждения указанного типа или null.
        /// </summary>
        public static string GetClaimValue(this IIdentity identity, string claimType)
        {
            return (identity as ClaimsIdentity)?.FindFirst(claimType)?.Value;
        }

        /// <summary>
        /// Копирует словарь в новый словарь с ключами без учета регистра.
        /// </summary>
        public static Dictionary<string, string> ToDictionaryCaseInsensitive(this IReadOnlyDictionary<string, string> dictionary)
        {
            return dictionary.ToDictionary(x => x.Key, x => x.Value, StringComparer.OrdinalIgnoreCase);
        }
    }
}
