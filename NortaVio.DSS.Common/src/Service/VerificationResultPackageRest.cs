/*
 * REST reply for a verified package: one entry per document plus a Base64 report, built from
 * public fields that DataMember serializes like properties.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public class VerificationResultPackageRest
    {
        [DataMember]
        public List<VerifiedDocument> Results;

        [DataMember]
        public string ResultsReportBase64;
    }

    [DataContract]
    public class VerifiedDocument
    {
        [DataMember]
        public string SignedDocumentName;

        [DataMember]
        public string OriginalDocumentName;

        [DataMember]
        public SignatureType SignatureType;

        [DataMember]
        public System.DateTime VerificationTime;

        [DataMember]
        public IList<VerificationResultRest> VerificationResults;

        /// <summary>
        /// Raw hash bytes; this type does not record which algorithm produced them.
        /// </summary>
        [DataMember]
        public byte[] SignatureDocumentHash;

        /// <summary>
        /// This is a string, not a bool, so compare its text rather than testing it for truth.
        /// </summary>
        [DataMember]
        public string CanExtractContent;
    }
}
