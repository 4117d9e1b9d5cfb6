/*
 * Data contract carrying an authentication method URI together with an integer level.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class AuthenticationInfo
    {
        [DataMember]
        public string MethodUri { get; set; }

        [DataMember]
        public int Level { get; set; }
    }
}
