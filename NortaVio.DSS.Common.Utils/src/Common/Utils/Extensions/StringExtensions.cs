using System;
using System.Text.RegularExpressions;

namespace NortaVio.DSS.Common.Utils.Extensions
{
    /// <summary>
    /// Static class containing helpful string extensions.
    /// </summary>
    public static class StringExtensions
    {
        #region Pre-compiled checks

        /// <summary>
        /// Allows up to three trailing '=' and any length; the length check in IsBase64String adds
        /// the multiple-of-four rule.
        /// </summary>
        private static readonly Regex IsBase64 = new Regex(@"^[a-zA-Z0-9\+/]*={0,3}$", RegexOptions.None);
        /// <summary>
        /// Accepts the empty string, and '=' padding is not allowed.
        /// </summary>
        private static readonly Regex IsBase64Url = new Regex(@"^[a-zA-Z0-9\-_]*$", RegexOptions.None);

        #endregion

        /// <summary>
        /// Determines whether this instance is missing.s
        /// </summary>
        /// <param name="s">The input.</param>
        /// <returns>
        ///   <c>true</c> if [is missing] [the specified input]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsMissing(this string s)
        {
            return string.IsNullOrWhiteSpace(s);
        }

        /// <summary>
        /// Determines whether this instance is present.s
        /// </summary>
        /// <param name="s">The input.</param>
        /// <returns>
        ///   <c>true</c> if [is present] [the specified input]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPresent(this string s)
        {
            return !string.IsNullOrWhiteSpace(s);
        }

        /// <summary>
        /// Determines whether this instance is missing or too long.
        /// </summary>
        /// <param name="s">The input.</param>
        /// <param name="maxLength">Length of the max.</param>
        /// <returns>
        ///   <c>true</c> if the specified input is missing; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsMissingOrTooLong(this string s, int maxLength)
        {
            // Whitespace-only strings count as missing, so "   " returns true whatever maxLength
            // is.
            if (string.IsNullOrWhiteSpace(s))
                return true;

            return s.Length > maxLength;
        }

        /// <summary>
        /// Проверка строки в XML формате на допустимость присутствия в ней значений для элемента <c>&lt;AllowedCorsOrigins /&gt;</c>.
        /// </summary>
        /// <param name="s">Строка, которую необходимо проверить.</param>
        /// <param name="validationError">[Опционально] Сообщение с описанием ошибки валидации.</param>
        /// <returns><c>true</c>, если строка соответствует секции допустимых источников, иначе false.</returns>
        public static bool IsValidAllowedCorsOriginsString(this string s, out string validationError)
        {
            // Инициализируем возможный результат валидации значением "валидно".
            validationError = null;

            // Если элемент содержит пустую строку или "звездочку", то никаких условий этому элементу быть больше не должно
            if (string.IsNullOrEmpty(s) || s.Equals("*", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // Мы имеем непустой список адресов. Перебираем его и проверяем, что все адреса валидны.
            string[] items = s.Split(new char[] { ',' });
            // Every item must pass, and the first failing item sets validationError and stops the
            // loop.
            foreach (string item in items)
            {
                // Убираем whitespce вокруг "элемента" списка.
                string currItem = item.Trim();

                if (String.IsNullOrEmpty(currItem))
                {
                    // Если после убирания whitespace адрес пустой, считаем ошибкой.
                    validationError = "Адрес иточника запросов не может быть пустым.";
                    return false;
                }

                if (currItem.EndsWith("/", StringComparison.Ordinal))
                {
                    // Если элемент заканчивается на слеш, считаем ошибкой.
                    validationError = "Адрес источника запросов не может заканчиваться на '/'. [" + currItem + "]";
                    return false;
                }

                // Requires a scheme, so a bare host such as "host.example" is rejected.
                if (!Uri.IsWellFormedUriString(currItem, UriKind.Absolute))
                {
                    // Элемент не является абсолютным уникальным идентификатором, считаем ошибкой.
                    validationError = "Адрес источника запросов должен быть валидным абсолютным URL. [" + currItem + "]";
                    return false;
                }

                Uri itemUri = new Uri(currItem);
                if ((!string.IsNullOrEmpty(itemUri.AbsolutePath) && !string.Equals(itemUri.AbsolutePath, "/", StringComparison.Ordinal))
                        || !string.IsNullOrEmpty(itemUri.Query) || !string.IsNullOrEmpty(itemUri.Fragment))
                {
                    // Элемент содержит путь, строку запроса или фрагмент, считаем ошибкой.
                    validationError = "Адрес источника запросов не должен содержать путь, строку запроса или фрагмент URL. [" + currItem + "]";
                    return false;
                }
            }

            return true;
        }

        /// <summary>Проверяет, является ли заданная строка валидным абсолютным URI'ом.</summary>
        /// <param name="uri">Строка с URI.</param>
        /// <returns>Результат проверки на принадлежность строки к абсолютному URI.</returns>
        public static bool IsValidAbsoluteUri(this string uri)
        {
            Uri ignored;
            // TryCreate is more lenient than IsWellFormedUriString in the CORS check, so some
            // strings rejected there are accepted here.
            return Uri.TryCreate(uri, UriKind.Absolute, out ignored);
        }

        /// <summary>
        /// Проверяет, что строка является строгой base64 строкой (т.е. содержит только символы base64 алфавита и может быть
        /// закодирована и декодирована с использованием <see cref="Convert.FromBase64String(string)" /> и
        /// <see cref="Convert.ToBase64String(byte[])" /> вызовов.
        /// </summary>
        /// <param name="s">Входная строка.</param>
        /// <returns>true, если строка является строгой base64 строкой, иначе false.</returns>
        public static bool IsBase64String(this string s)
        {
            // Null throws instead of returning false, unlike IsMissing and IsPresent, which accept
            // null.
            if (s == null)
                throw new ArgumentNullException("s");

            // Surrounding whitespace is ignored; an empty or whitespace-only string counts as
            // valid base64.
            s = s.Trim();

            // Длина строки должна быть кратна 4, в противном случае "=", фигурирующий в алфавите,
            // будет отбрасываться при разборе строки.
            return s.Length % 4 == 0 && IsBase64.IsMatch(s);
        }

        /// <summary>
        /// Проверяет, что входная строка является url-safe base64 строкой.
        /// </summary>
        /// <param name="s">Входная строка.</param>
        /// <returns>true, если строка является url-safe base64 строкой, иначе false.</returns>
        public static bool IsBase64UrlString(this string s)
        {
            if (s == null)
                throw new ArgumentNullException("s");

            // Trimmed like IsBase64String; an empty string matches and returns true.
            s = s.Trim();

            // Регулярное выражение не допускает знаки '=' в конце строки.
            return IsBase64Url.IsMatch(s);
        }
    }
}
