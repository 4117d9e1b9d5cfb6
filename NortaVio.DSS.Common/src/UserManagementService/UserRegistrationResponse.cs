/*
 * Returns an id and a generated password string after registration. Both stay null unless set.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class UserRegistrationResponse
    {
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string GeneratedPassword { get; set; }
    }
}
