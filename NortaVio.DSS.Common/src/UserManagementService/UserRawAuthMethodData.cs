/*
 * Serialized data for one authentication method, with its settings held as an ordered list of key
 * and value pairs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class UserRawAuthMethodData
    {
        [DataMember]
        public string AuthnMethod { get; set; }

        [DataMember]
        public bool Confirmed { get; set; }

        [DataMember]
        public List<Parameter> Parameters { get; set; }

        [DataContract]
        public class Parameter
        {
            [DataMember]
            public string Key { get; set; }

            [DataMember]
            public string Value { get; set; }
        }
    }

    public static class ParametersListExtensions
    {
        /// <summary>
        /// Lets callers write list.Add(key, value), and collection initializers use it too.
        /// Duplicate keys are kept, since the list does no lookup.
        /// </summary>
        public static void Add(this List<UserRawAuthMethodData.Parameter> list, string key, string value)
        {
            list.Add(new UserRawAuthMethodData.Parameter { Key = key, Value = value });
        }
    }
}
