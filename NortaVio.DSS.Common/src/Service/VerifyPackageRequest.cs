/*
 * Verification settings: an optional signature type, certificate bytes, values keyed by
 * VerifyParams and the ids of certificate verifier plugins.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public class VerifyPackageRequest
    {
        /// <summary>
        /// Nullable, so leaving it unset is different from any enum value.
        /// </summary>
        [DataMember]
        public SignatureType? SignatureType { get; set; }

        [DataMember]
        public byte[] Certificate { get; set; }

        [DataMember]
        public Dictionary<VerifyParams, string> VerifyParams { get; set; }

        [DataMember]
        public List<int> CertVerifiersPluginsIds { get; set; }
    }
}
