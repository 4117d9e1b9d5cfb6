/*
 * Holds a validated certificate installation with the parsed X509Certificate2, the matching
 * CertRequest record and the enrollment object, next to the raw RequestInstallCertificate.
 */
using NortaVio.DSS.Common.Enrollment.Interfaces;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Requests;
using System.Security.Cryptography.X509Certificates;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedInstallCertificateRequest : ValidatedEndpointRequest<RequestInstallCertificate>
    {
        public X509Certificate2 Certificate { get; set; }

        public CertRequest CertificateRequest { get; set; }

        public IDssEnroll CertificateEnroll { get; set; }
    }
}
