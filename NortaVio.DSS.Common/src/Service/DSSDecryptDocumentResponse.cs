using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Результат выполнения операции расшифрования, который возвращается на сторону клиента
    /// </summary>
    [DataContract]
    public class DSSDecryptDocumentResponse
    {
        /// <summary>
        /// Decrypted content of the document.
        /// </summary>
        [DataMember]
        public byte[] Result { get; set; }

        /// <summary>
        /// Identifiers of the certificates involved in decryption.
        /// </summary>
        [DataMember]
        public List<int> CertificatesIDs { get; set; }
    }
}
