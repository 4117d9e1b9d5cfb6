/*
 * Multi-document form of Document: a list of named contents that share one set of signature,
 * encryption and decryption settings and go through the same endpoint validation interface. Unlike
 * Document, it has no stream or hash settings.
 */
using System.Collections.Generic;
using NortaVio.DSS.SignatureServer.Validation;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class DocumentPackage : IValidatableEndpointRequest
    {
        public IList<DocumentContent> Documents { get; set; }

        public DocumentSignature Signature { get; set; }

        public DocumentEncryption Encryption { get; set; }

        public DocumentDecryption Decryption { get; set; }

        public bool IsTransactionCreationRequest { get; set; }
    }
}
