/*
 * Serialized registration input: target group, display name, login, password and RDN values.
 * Unlike the policy's string-keyed RDN lists, Rdns here is keyed by integer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class UserRegistrationRequest
    {
        [DataMember]
        public string GroupName { get; set; }
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public string Login { get; set; }
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public Dictionary<int, string> Rdns { get; set; }
    }
}
