/*
 * Extends DssUserInfo with two serialized members: a string-to-string login map and an approval
 * flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class DssUserInfoEx : DssUserInfo
    {
        [DataMember]
        public IDictionary<string, string> Logins { get; set; }
        [DataMember]
        public bool IsApproved { get; set; }
    }
}
