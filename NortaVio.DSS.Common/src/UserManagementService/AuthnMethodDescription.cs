/*
 * Data contract naming an authentication method by identifier and tagging it with its AuthnLevel.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class AuthnMethodDescription
    {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public AuthnLevel Type { get; set; }
    }
}
