/*
 * Asks to move the certificate with CertificateId to the given CertificateStatus, with a flag
 * marking a transaction-creation request.
 */
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Validation;

namespace NortaVio.DSS.SignatureServer.Requests
{
    public class RequestChangeCertificateStatus : IValidatableEndpointRequest
    {
        public int CertificateId { get; set; }

        public CertificateStatus Status { get; set; }

        public bool IsTransactionCreationRequest { get; set; }
    }
}
