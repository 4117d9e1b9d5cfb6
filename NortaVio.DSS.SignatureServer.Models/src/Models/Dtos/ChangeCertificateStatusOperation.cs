/*
 * Pairs an input naming a certificate id and a target CertificateStatus with an output whose
 * result is the empty NoResult.
 */
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class ChangeCertificateStatusOperationOutput : CreateSignServerOperationOutput<NoResult>
    {
    }

    public class ChangeCertificateStatusOperationInput : CreateSignServerOperationInput
    {
        public int CertificateId { get; set; }
        public CertificateStatus Status { get; set; }
    }
}
