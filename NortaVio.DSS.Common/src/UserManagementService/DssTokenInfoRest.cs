/*
 * Extends DssTokenInfo with serialized user fields: a user id, a temporary user id, a flag for
 * whether the user can be managed, and a string-to-string map of user logins.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class DssTokenInfoRest : DssTokenInfo
    {
        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string TempUserId { get; set; }

        [DataMember]
        public bool CanManageUser { get; set; }

        [DataMember]
        public Dictionary<string, string> UserLogins { get; set; }
    }
}
