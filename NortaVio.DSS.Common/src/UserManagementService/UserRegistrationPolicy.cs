/*
 * Serialized registration policy: an on/off switch, the groups a user may join, per-group RDN
 * lists keyed by string, and the password settings that apply.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class UserRegistrationPolicy
    {
        [DataMember]
        public bool AllowUserRegistration { get; set; }
        [DataMember]
        public IList<IdentityGroupInfo> AllowedGroups { get; set; }
        [DataMember]
        public IDictionary<string, IList<RdnInfo>> AllowedGroupsPolicies { get; set; }
        [DataMember]
        public PasswordAuthSettings PasswordSettings { get; set; }
    }
}
