/*
 * Asks to delete the certificate with CertificateId, with a transaction-creation flag.
 */
using NortaVio.DSS.SignatureServer.Validation;

namespace NortaVio.DSS.SignatureServer.Requests
{
    public class RequestDeleteCertificate : IValidatableEndpointRequest
    {
        public int CertificateId { get; set; }
        public bool IsTransactionCreationRequest { get; set; }
    }
}
