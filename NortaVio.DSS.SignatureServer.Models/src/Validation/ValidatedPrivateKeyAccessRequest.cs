/*
 * Holds a validated private key access request with the resolved certificate id, the certificate
 * with its key, the certificate model and the PIN.
 */
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Requests;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedPrivateKeyAccessRequest : ValidatedEndpointRequest<RequestPrivateKeyAccess>
    {
        public int CertificateId { get; set; }

        public CertificateWithPrivateKey Certificate { get; set; }

        public Certificate CertificateInfo { get; set; }

        public string Pin { get; set; }
    }
}
