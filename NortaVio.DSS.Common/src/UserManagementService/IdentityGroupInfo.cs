/*
 * Data contract listing the group names that belong to one identity provider, keyed by that
 * provider's name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class IdentityGroupInfo
    {
        [DataMember]
        public string IdentityProviderName { get; set; }

        [DataMember]
        public IList<string> GroupList { get; set; }
    }
}
