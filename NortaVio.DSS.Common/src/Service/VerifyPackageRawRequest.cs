/*
 * Request that carries documents inline as a name plus content bytes, with the shared verification
 * settings in CustomParams.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public class VerifyPackageRawRequest
    {
        [DataMember]
        public List<VerifiedDocumentInfo> Documents { get; set; }

        [DataMember]
        public VerifyPackageRequest CustomParams { get; set; }

        [DataContract]
        public class VerifiedDocumentInfo
        {
            [DataMember]
            public string DocumentName { get; set; }

            [DataMember]
            public byte[] DocumentContent { get; set; }

            /// <summary>
            /// Without DataMember this id is not serialized and exists only in memory.
            /// </summary>
            public string DocumentId { get; set; }
        }
    }
}
