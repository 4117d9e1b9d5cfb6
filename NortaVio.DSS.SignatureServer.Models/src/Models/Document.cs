/*
 * Request model for a single document. Its bytes come either as Content or as ContentStream, and
 * the optional Signature, Encryption, Decryption and Hash objects carry the settings for each
 * operation. It implements IValidatableEndpointRequest and IStreamedContent, so both validation
 * and streamed-content handling can take it.
 */
using System.IO;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Validation;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class Document : IValidatableEndpointRequest, IStreamedContent
    {
        public byte[] Content { get; set; }

        public string Name { get; set; }

        public DocumentSignature Signature { get; set; }

        public DocumentEncryption Encryption { get; set; }

        public DocumentDecryption Decryption { get; set; }

        public DocumentHash Hash { get; set; }

        public bool IsTransactionCreationRequest { get; set; }

        public string DocumentInfo { get; set; }

        public string DocumentType { get; set; }

        public Stream ContentStream { get; set; }

        public string DisplayDocument { get; set; }
    }
}
