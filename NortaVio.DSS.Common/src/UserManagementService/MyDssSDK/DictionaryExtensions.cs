/*
 * Lets string dictionaries be read and written by MyDssTokenParameters or
 * MyDssTokenDynamicParameters values, using the enum member's name as the key. Both enums get the
 * same three operations with identical logic, so members with the same name in the two enums reach
 * the same entry.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.Common.UserManagementService.MyDssSDK
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Returns null for an absent key, so a caller cannot tell it apart from a stored null.
        /// </summary>
        public static string TryGetStringParameter(this IDictionary<string, string> dictionary, MyDssTokenParameters parameter)
        {
            string key = parameter.ToString();
            if (!dictionary.ContainsKey(key))
            {
                return null;
            }

            return dictionary[key];
        }

        /// <summary>
        /// Inserts the value when the key is absent and overwrites it otherwise, so unlike Add it
        /// never fails on an existing key.
        /// </summary>
        public static void AddOrUpdate(this IDictionary<string, string> dictionary, MyDssTokenParameters parameter, string value)
        {
            string key = parameter.ToString();
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value);
                return;
            }

            dictionary[key] = value;
        }

        /// <summary>
        /// Passes straight to the dictionary's Add, which on a Dictionary throws ArgumentException
        /// if the key already exists.
        /// </summary>
        public static void Add(this IDictionary<string, string> dictionary, MyDssTokenParameters parameter, string value)
        {
            dictionary.Add(parameter.ToString(), value);
        }

        public static string TryGetStringParameter(this IDictionary<string, string> dictionary, MyDssTokenDynamicParameters parameter)
        {
            string key = parameter.ToString();
            if (!dictionary.ContainsKey(key))
            {
                return null;
            }

            return dictionary[key];
        }

        public static void AddOrUpdate(this IDictionary<string, string> dictionary, MyDssTokenDynamicParameters parameter, string value)
        {
            string key = parameter.ToString();
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value);
                return;
            }

            dictionary[key] = value;
        }

        public static void Add(this IDictionary<string, string> dictionary, MyDssTokenDynamicParameters parameter, string value)
        {
            dictionary.Add(parameter.ToString(), value);
        }
    }
}
