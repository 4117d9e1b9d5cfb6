/*
 * Serialized raw authentication data for one user, with one entry per authentication method.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class UserRawAuthData
    {
        /// <summary>
        /// Constants are not data members and are not serialized with the object.
        /// </summary>
        public const string XslToHtmlFormatterExtension = "radh";

        public const string XslToPdfFormatterExtension = "radp";

        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public List<UserRawAuthMethodData> AuthMethodInfos { get; set; }
    }
}
