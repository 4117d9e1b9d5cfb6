/*
 * Data contract describing an identity provider by issuer name, with a display name and a
 * free-text description for presentation.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class IdentityProviderInfo
    {
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string IssuerName { get; set; }
        
        [DataMember]
        public string DisplayName { get; set; }
    }
}
