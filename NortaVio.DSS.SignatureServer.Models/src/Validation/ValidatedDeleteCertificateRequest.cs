/*
 * Holds a validated certificate deletion with one CertificateId and a Certificates list, plus a
 * flag for transaction validation.
 */
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Requests;
using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedDeleteCertificateRequest : ValidatedEndpointRequest<RequestDeleteCertificate>
    {
        public int CertificateId { get; set; }

        public IList<Certificate> Certificates { get; set; }

        public bool IsTransactionValidation { get; set; }
    }
}
