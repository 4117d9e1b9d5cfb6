/*
 * Holds a validated decryption request on a Document, with the content bytes, the certificate with
 * its private key, the certificate model, PIN, certificate id, encryption type and document info.
 */
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedDecryptDocumentRequest : ValidatedEndpointRequest<Document>
    {
        public byte[] Content { get; set; }
      
        public CertificateWithPrivateKey Certificate { get; set; }

        public Certificate CertificateInfo { get; set; }
        
        public string Pin { get; set; }

        public int CertificateId { get; set; }

        public EncryptionType Type { get; set; }

        public string DocumentInfo { get; set; }
    }
}
