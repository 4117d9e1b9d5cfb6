/*
 * Data contract pairing one DSSActions value with a flag saying whether that action is denied.
 */
using System.Runtime.Serialization;
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class AccessPolicy
    {
        [DataMember]
        public DSSActions Action { get; set; }

        [DataMember]
        public bool AccessDenied { get; set; }
    }
}
