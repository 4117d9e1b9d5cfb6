/*
 * Serialized request to lock or unlock a user. The delay is nullable, so it can be absent even
 * when UseLockoutDelay is true.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class UserLockoutRequest
    {
        [DataMember]
        public bool LockUser { get; set; }

        [DataMember]
        public bool UseLockoutDelay { get; set; }

        [DataMember]
        public int? LockoutDelay { get; set; }
    }
}
