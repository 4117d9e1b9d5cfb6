/*
 * Data contract for a group's policy: whether OPC policy changes are allowed, and which RdnInfo
 * entries apply.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class GroupPolicy
    {
        [DataMember]
        public bool AllowOpcPolicyChange { get; set; }

        [DataMember]
        public IList<RdnInfo> Rdns { get; set; }
    }
}
