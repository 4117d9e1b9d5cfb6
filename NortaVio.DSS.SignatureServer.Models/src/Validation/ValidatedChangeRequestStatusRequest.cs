/*
 * Wraps a validated RequestStatus. It carries the enrollment object, a certificate request, a
 * revocation request, the CA request type, a revocation request id and a certificate authority id.
 */
using NortaVio.DSS.Common.Enrollment.Interfaces;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedChangeRequestStatusRequest : ValidatedEndpointRequest<RequestStatus>
    {
        public IDssEnroll CertificateEnroll { get; set; }
        public CertRequest CertRequest { get; set; }
        public DSSRevRequest RevRequest { get; set; }
        public CARequestTypeEnum RequestType { get; set; }
        public string RevRequestId { get; set; }
        public int CertificateAuthorityId { get; set; }
    }
}
