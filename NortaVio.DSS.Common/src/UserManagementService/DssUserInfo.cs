/*
 * Data contract for a user account as exchanged with the service: identifiers, contact data with
 * confirmation flags, display and distinguished names, lock state, group and dates.
 */
using System;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class DssUserInfo
    {
        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string Login { get; set; }
        
        [DataMember]
        public string PhoneNumber { get; set; }
        
        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public bool PhoneConfirmed { get; set; }

        [DataMember]
        public bool EmailConfirmed { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string DistinguishName { get; set; }

        [DataMember]
        public bool AccountLocked { get; set; }

        [DataMember]
        public string Group { get; set; }

        [DataMember]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// LockoutDate is the only nullable date, so it can be absent. CreationDate and
        /// LastLoginDate always carry a value, which is DateTime.MinValue when never set.
        /// </summary>
        [DataMember]
        public DateTime? LockoutDate { get; set; }

        [DataMember]
        public DateTime LastLoginDate { get; set; }
    }
}
