/*
 * Holds a validated client certificate request: the PKCS#10 request object, enrollment, request
 * type, active certificate, group and certificate model. IsAdmin here is a plain stored flag set
 * by whoever builds the object, not read from Subject as in ValidatedCertificateRequest.
 */
using NortaVio.DSS.Common;
using NortaVio.DSS.Common.Cryptography.Pkcs;
using NortaVio.DSS.Common.Enrollment.Interfaces;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Requests;
using System;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedClientCertificateRequest : ValidatedEndpointRequest<RequestClientCertificate>
    {
        public Pkcs10CertificateRequest Pkcs10Request { get; set; }
        public IDssEnroll CertificateEnroll { get; set; }
        public CertRequestType RequestType { get; set; }
        public int ActiveCertId { get; set; }
        public Certificate CertificateInfo { get; set; }
        public CertificateWithPrivateKey Certificate { get; set; }
        public Guid GroupId { get; set; }
        public bool IsAdmin { get; set; }
    }
}
