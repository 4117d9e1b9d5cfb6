/*
 * Data contract bundling the user management policy a client reads. It holds allowed identifier
 * types, authentication methods, RDN rules, the registration switch, identity providers, groups,
 * NortaVioviders, and the mobile and AirKey settings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class UmsPolicy
    {
        [DataMember]
        public IList<IdentifierType> AvaliableIdentifierTypes { get; set; }

        [DataMember]
        public IList<AuthnMethodDescription> AuthMethods { get; set; }
        
        /// <summary>
        /// Rdns is marked obsolete and holds one flat list, while RdnPolicy groups RdnInfo lists
        /// under string keys.
        /// </summary>
        [DataMember]
        [System.Obsolete]
        public IList<RdnInfo> Rdns { get; set; }

        [DataMember]
        public IDictionary<string, IList<RdnInfo>> RdnPolicy { get; set; }

        [DataMember]
        public bool AllowUserRegistration { get; set; }

        [DataMember]
        public IList<IdentityProviderInfo> IdentityProviders { get; set; }

        [DataMember]
        public IList<IdentityGroupInfo> Groups { get; set; }

        [DataMember]
        public IList<NortaVioviderInfo> NortaVioviders { get; set; }

        [DataMember]
        public MobileAuthSettings MobileAuthSettings { get; set; }

        [DataMember]
        public AirKeyAuthSettings AirKeyAuthSettings { get; set; }
    }
}
