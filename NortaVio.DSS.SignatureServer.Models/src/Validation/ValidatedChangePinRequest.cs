/*
 * Holds a validated PIN change: the certificate id, the new PinCode and CurrentPinCode, the
 * certificate with its private key, and the certificate model.
 */
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Requests;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedChangePinRequest : ValidatedEndpointRequest<RequestChangePin>
    {
        public int CertificateId { get; set; }
        public string PinCode { get; set; }
        public string CurrentPinCode { get; set; }
        public CertificateWithPrivateKey Certificate { get; set; }
        public Certificate CertificateInfo { get; set; }
    }
}
