using System;
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Utils.Extensions
{
    /// <summary>
    /// Обобщенные расширения интерфейча IReadOnlyDictionary.
    /// </summary>
    public static class ReadOnlyDictionaryExtractParameterExtensions
    {
        /// <summary>
        /// Извлечение Enum параметра. 
        /// Если параметр не был найден, выдается исключение <see cref="KeyNotFoundException"/>.
        /// Если значение параметра не может быть преобразовано в тип TEnum, выдается исключение <see cref="InvalidCastException"/>.
        /// </summary>
        /// <typeparam name="TEnum">Тип параметра.</typeparam>
        /// <typeparam name="TKey">Ключ коллекции.</typeparam>
        /// <param name="dict">Словарь параметров.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="val">Параметр со значением.</param>
        public static void GetEnumParameter<TEnum, TKey>(this IReadOnlyDictionary<TKey, string> dict, TKey key, out TEnum val) where TEnum : struct
        {
            // TryGetValue leaves value null on a miss, but the key-not-found branch throws before
            // it is read.
            string value;
            if (!dict.TryGetValue(key, out value))
            {
                throw new KeyNotFoundException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamNotFound, key));
            }
            // The parse ignores case, so "none", "None" and "NONE" all map to the same member; a
            // numeric string such as "5" also parses even if no member has that value.
            if (!Enum.TryParse(value, true, out val))
            {
                throw new InvalidCastException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamParseFailed, value, typeof(TEnum), key));
            }
        }

        /// <summary>
        /// Извлечение Enum параметра. 
        /// Если параметр не был найден, то возвращается значение по умолчанию для типа параметра.
        /// Если значение параметра не может быть преобразовано в тип TEnum, выдается исключение <see cref="InvalidCastException"/>.
        /// </summary>
        /// <typeparam name="TEnum">Тип параметра.</typeparam>
        /// <typeparam name="TKey">Ключ коллекции.</typeparam>
        /// <param name="dict">Словарь параметров.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="val">Параметр со значением.</param>
        public static void GetEnumParameterOrDefault<TEnum, TKey>(this IReadOnlyDictionary<TKey, string> dict, TKey key, out TEnum val) where TEnum : struct
        {
            // An absent key yields default(TEnum), the member with numeric value zero, while a
            // present but unparsable value still throws.
            string value;
            if (!dict.TryGetValue(key, out value))
            {
                val = default(TEnum);
                return;
            }
            // Case-insensitive, as in GetEnumParameter, so both methods accept the same spellings.
            if (!Enum.TryParse(value, true, out val))
            {
                throw new InvalidCastException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamParseFailed, value, typeof(TEnum), key));
            }
        }

        /// <summary>
        /// Получение строкового параметра.
        /// Если параметр не был найден, выдается исключение <see cref="KeyNotFoundException"/>.
        /// Если значение параметра пустая строка, выдается исключение <see cref="ArgumentException"/>.
        /// </summary>
        /// <typeparam name="TKey">Ключ коллекции.</typeparam>
        /// <param name="dict">Словарь параметров.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <returns>Параметр со значением.</returns>
        public static string GetStringParameter<TKey>(this IReadOnlyDictionary<TKey, string> dict, TKey key)
        {
            string value = null;
            // A key mapped to null passes this check and is rejected by the empty-string check
            // below, but with ArgumentException rather than KeyNotFoundException.
            if (!dict.TryGetValue(key, out value))
            {
                throw new KeyNotFoundException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamNotFound, key));
            }
            // Whitespace-only values such as "  " are not rejected here; only null and "" are.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamParseFailed, value, typeof(string), key));
            }
            return value;
        }

        /// <summary>
        /// Получение параметра типа int.
        /// Если параметр не был найден, выдается исключение <see cref="KeyNotFoundException"/>.
        /// Если значение параметра не может быть преобразовано в тип int, выдается исключение <see cref="InvalidCastException"/>.
        /// </summary>
        /// <typeparam name="TKey">Ключ коллекции.</typeparam>
        /// <param name="dict">Словарь параметров.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <returns>Параметр со значением.</returns>
        /// <exception cref="InvalidCastException">Если значение параметра не может быть преобразовано в тип int.</exception>
        public static int GetInt32Parameter<TKey>(this IReadOnlyDictionary<TKey, string> dict, TKey key)
        {
            string tmpVal = null;
            if (!dict.TryGetValue(key, out tmpVal))
            {
                throw new KeyNotFoundException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamNotFound, key));
            }
            int val = 0;
            // int.TryParse uses the current culture and rejects values outside the int range, so
            // "2147483648" throws InvalidCastException here.
            if (!int.TryParse(tmpVal, out val))
            {
                throw new InvalidCastException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamParseFailed, tmpVal, typeof(int), key));
            }
            return val;
        }

        /// <summary>
        /// Получить параметр типа int. Если параметр не был найден, то возвращает значение параметра по-умолчанию.
        /// </summary>
        /// <typeparam name="TKey">Ключ коллекции.</typeparam>
        /// <param name="dict">Словарь параметров.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="defaultValue">(опционально) Значение по-умолчанию, которе возвращается, если параметр не был найден.</param>
        /// <returns>Параметр со значением.</returns>
        public static int TryGetInt32Parameter<TKey>(this IReadOnlyDictionary<TKey, string> dict, TKey key, int defaultValue = 0)
        {
            string tmpVal = null;
            // The default applies only when the key is absent; a present but malformed value still
            // throws instead of falling back.
            if (!dict.TryGetValue(key, out tmpVal))
            {
                return defaultValue;
            }
            int val = 0;
            if (!int.TryParse(tmpVal, out val))
            {
                throw new InvalidCastException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamParseFailed, tmpVal, typeof(int), key));
            }
            return val;
        }

        /// <summary>
        /// Получение параметра типа byte.
        /// Если параметр не был найден, выдается исключение <see cref="KeyNotFoundException"/>.
        /// Если значение параметра не может быть преобразовано в тип byte, выдается исключение <see cref="InvalidCastException"/>.
        /// </summary>
        /// <typeparam name="TKey">Ключ коллекции.</typeparam>
        /// <param name="dict">Словарь параметров.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <returns>Параметр со значением.</returns>
        /// <exception cref="InvalidCastException">Если значение параметра не может быть преобразовано в тип byte.</exception>
        public static byte GetByteParameter<TKey>(this IReadOnlyDictionary<TKey, string> dict, TKey key)
        {
            string tmpVal = null;
            if (!dict.TryGetValue(key, out tmpVal))
            {
                throw new KeyNotFoundException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamNotFound, key));
            }
            byte val = 0;
            // Values outside 0..255, for example "256" or "-1", fail the parse and throw.
            if (!byte.TryParse(tmpVal, out val))
            {
                throw new InvalidCastException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamParseFailed, tmpVal, typeof(byte), key));
            }
            return val;
        }

        /// <summary>
        /// Получение параметра типа bool.
        /// Если параметр не был найден, выдается исключение <see cref="KeyNotFoundException"/>.
        /// Если значение параметра не может быть преобразовано в тип bool, выдается исключение <see cref="InvalidCastException"/>.
        /// </summary>
        /// <typeparam name="TKey">Ключ коллекции.</typeparam>
        /// <param name="dict">Словарь параметров.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <returns>Параметр со значением.</returns>
        /// <exception cref="InvalidCastException">Если значение параметра не может быть преобразовано в тип bool.</exception>
        public static bool GetBooleanParameter<TKey>(this IReadOnlyDictionary<TKey, string> dict, TKey key)
        {
            string tmpVal = null;
            if (!dict.TryGetValue(key, out tmpVal))
            {
                throw new KeyNotFoundException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamNotFound, key));
            }
            bool val;
            // bool.TryParse accepts only "True" or "False" in any case, with surrounding
            // whitespace; "1", "0" and "yes" throw.
            if (!bool.TryParse(tmpVal, out val))
            {
                throw new InvalidCastException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamParseFailed, tmpVal, typeof(bool), key));
            }
            return val;
        }

        /// <summary>
        /// Получить параметр типа bool. Если параметр не был найден, то возвращает значение параметра по-умолчанию.
        /// </summary>
        /// <typeparam name="TKey">Ключ коллекции.</typeparam>
        /// <param name="dict">Словарь параметров.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="defaultVal">(опционально) Значение по-умолчанию, которе возвращается, если параметр не был найден.</param>
        /// <returns>Параметр со значением.</returns>
        public static bool TryGetBooleanParameter<TKey>(this IReadOnlyDictionary<TKey, string> dict, TKey key, bool defaultVal = false)
        {
            string tmpVal = null;
            // As with the int variant, only a missing key falls back to defaultVal, while an
            // unparsable value throws.
            if (!dict.TryGetValue(key, out tmpVal))
            {
                return defaultVal;
            }
            bool val;
            if (!bool.TryParse(tmpVal, out val))
            {
                throw new InvalidCastException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamParseFailed, tmpVal, typeof(bool), key));
            }
            return val;
        }

        /// <summary>
        /// Получение параметра типа ulong.
        /// Если параметр не был найден, выдается исключение <see cref="KeyNotFoundException"/>.
        /// Если значение параметра не может быть преобразовано в тип ulong, выдается исключение <see cref="InvalidCastException"/>.
        /// </summary>
        /// <typeparam name="TKey">Ключ коллекции.</typeparam>
        /// <param name="dict">Словарь параметров.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <returns>Параметр со значением.</returns>
        /// <exception cref="InvalidCastException">Если значение параметра не может быть преобразовано в тип ulong.</exception>
        public static ulong GetULongParameter<TKey>(this IReadOnlyDictionary<TKey, string> dict, TKey key)
        {
            string tmpVal = null;
            if (!dict.TryGetValue(key, out tmpVal))
            {
                throw new KeyNotFoundException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamNotFound, key));
            }
            ulong val = 0;
            // Negative numbers such as "-1" fail the ulong parse and throw rather than wrapping.
            if (!ulong.TryParse(tmpVal, out val))
            {
                throw new InvalidCastException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamParseFailed, tmpVal, typeof(ulong), key));
            }
            return val;
        }

        /// <summary>
        /// Получить параметр типа ulong. Если параметр не был найден, то возвращает значение параметра по-умолчанию.
        /// </summary>
        /// <typeparam name="TKey">Ключ коллекции.</typeparam>
        /// <param name="dict">Словарь параметров.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="defaultValue">(опционально) Значение по-умолчанию, которе возвращается, если параметр не был найден.</param>
        /// <returns>Параметр со значением.</returns>
        public static ulong TryGetULongParameter<TKey>(this IReadOnlyDictionary<TKey, string> dict, TKey key, ulong defaultValue = 0)
        {
            string tmpVal = null;
            if (!dict.TryGetValue(key, out tmpVal))
            {
                return defaultValue;
            }
            ulong val = 0;
            // Only a missing key returns defaultValue; a malformed value throws.
            if (!ulong.TryParse(tmpVal, out val))
            {
                throw new InvalidCastException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamParseFailed, tmpVal, typeof(ulong), key));
            }
            return val;
        }

        /// <summary>
        /// Получение параметра типа Guid.
        /// Если параметр не был найден, выдается исключение <see cref="KeyNotFoundException"/>.
        /// Если значение параметра не может быть преобразовано в тип Guid, выдается исключение <see cref="InvalidCastException"/>.
        /// </summary>
        /// <typeparam name="TKey">Ключ коллекции.</typeparam>
        /// <param name="dict">Словарь параметров.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <returns>Параметр со значением.</returns>
        /// <exception cref="InvalidCastException">Если значение параметра не может быть преобразовано в тип Guid.</exception>
        public static Guid GetGuidParameter<TKey>(this IReadOnlyDictionary<TKey, string> dict, TKey key)
        {
            string tmpVal = null;
            if (!dict.TryGetValue(key, out tmpVal))
            {
                throw new KeyNotFoundException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamNotFound, key));
            }
            Guid val = new Guid();
            // Guid.TryParse accepts the usual formats with or without braces and hyphens, e.g.
            // "{…}" or 32 bare hex digits.
            if (!Guid.TryParse(tmpVal, out val))
            {
                throw new InvalidCastException(string.Format(Properties.Resources.ErrMsgMandatoryDictParamParseFailed, tmpVal, typeof(Guid), key));
            }
            return val;
        }
    }
}
