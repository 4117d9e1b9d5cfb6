/*
 * Extension methods let callers read and write a string-to-string map by enum member instead of
 * raw string keys. Every overload turns the enum into its member name with ToString, so
 * MyDssTokenParameters.Email is stored under "Email". The two enums share no member names, so
 * entries from both can live in one dictionary without colliding.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    using System.Collections.Generic;

#pragma warning disable SA1649 // File name must match first type name
    public static class DictionaryExtensions
#pragma warning restore SA1649 // File name must match first type name
    {
        /// <summary>
        /// Returns null both when the key is missing and when it is stored with a null value, so
        /// callers cannot tell the two apart.
        /// </summary>
        public static string TryGetStringParameter(
            this IDictionary<string, string> dictionary,
            MyDssTokenParameters parameter)
        {
            string stringRepresentation = parameter.ToString();
            return dictionary.ContainsKey(stringRepresentation)
                ? dictionary[stringRepresentation]
                : null;
        }

        /// <summary>
        /// A missing key is added and an existing one is overwritten, so unlike Add this never
        /// fails on a duplicate.
        /// </summary>
        public static void AddOrUpdate(
            this IDictionary<string, string> dictionary,
            MyDssTokenParameters parameter,
            string value)
        {
            string stringRepresentation = parameter.ToString();
            if (!dictionary.ContainsKey(stringRepresentation))
            {
                dictionary.Add(stringRepresentation, value);
            }
            else
            {
                dictionary[stringRepresentation] = value;
            }
        }

        /// <summary>
        /// Relies on IDictionary.Add, which throws ArgumentException if the member name is already
        /// a key. Use AddOrUpdate when the entry may already exist.
        /// </summary>
        public static void Add(
            this IDictionary<string, string> dictionary,
            MyDssTokenParameters parameter,
            string value)
        {
            dictionary.Add(parameter.ToString(), value);
        }

        /// <summary>
        /// Works like the MyDssTokenParameters overload, keyed by the member name, so NotAfter is
        /// looked up as "NotAfter".
        /// </summary>
        public static string TryGetStringParameter(
            this IDictionary<string, string> dictionary,
            MyDssTokenDynamicParameters parameter)
        {
            string stringRepresentation = parameter.ToString();
            return dictionary.ContainsKey(stringRepresentation)
                ? dictionary[stringRepresentation]
                : null;
        }

        public static void AddOrUpdate(
            this IDictionary<string, string> dictionary,
            MyDssTokenDynamicParameters parameter,
            string value)
        {
            string stringRepresentation = parameter.ToString();
            if (!dictionary.ContainsKey(stringRepresentation))
            {
                dictionary.Add(stringRepresentation, value);
            }
            else
            {
                dictionary[stringRepresentation] = value;
            }
        }

        public static void Add(
            this IDictionary<string, string> dictionary,
            MyDssTokenDynamicParameters parameter,
            string value)
        {
            dictionary.Add(parameter.ToString(), value);
        }
    }
}
