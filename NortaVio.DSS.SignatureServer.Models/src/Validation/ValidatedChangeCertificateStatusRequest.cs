/*
 * Holds a validated certificate status change: the target certificate id and model, the enrollment
 * object, and the active certificate with its id and PIN. IsAdmin is computed from Subject's
 * "Admins" role on each read, so Subject must not be null.
 */
using NortaVio.DSS.Common;
using NortaVio.DSS.Common.Enrollment.Interfaces;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Requests;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedChangeCertificateStatusRequest : ValidatedEndpointRequest<RequestChangeCertificateStatus>
    {
        public int ActiveCertificateId { get; set; }
        public string ActiveCertificatePin { get; set; }
        public CertificateWithPrivateKey ActiveCertificate { get; set; }
        public int CertificateId { get; set; }
        public IDssEnroll CertificateEnroll { get; set; }
        public Certificate Certificate { get; set; }
        public bool IsAdmin => Subject.IsInRole("Admins");
    }
}
