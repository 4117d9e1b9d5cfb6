/*
 * Holds a certificate issuance request after validation. The raw RequestCertificate and the
 * principal sit in the base class, and this class adds the PKCS#10 request object, the enrollment
 * object, the request type, PIN codes, the active certificate, group, template and CA parameters.
 * IsAdmin reads Subject's "Admins" role on every access, so Subject must be set before it is read.
 */
using NortaVio.DSS.Common;
using NortaVio.DSS.Common.Cryptography.Pkcs;
using NortaVio.DSS.Common.Enrollment.Interfaces;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Requests;
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedCertificateRequest : ValidatedEndpointRequest<RequestCertificate>
    {
        public Pkcs10CertificateRequest Pkcs10Request { get; set; }

        public string PinCode { get; set; }

        public IDssEnroll CertificateEnroll { get; set; }

        public CertRequestType RequestType { get; set; }

        public string ActiveCertPinCode { get; set; }

        public int ActiveCertId { get; set; }

        public Certificate CertificateInfo { get; set; }

        public CertificateWithPrivateKey Certificate { get; set; }

        public Guid GroupId { get; set; }

        public bool IsAdmin => Subject.IsInRole("Admins");

        public IDictionary<RequestParams, string> RequestParams { get; set; }

        public string TemplateName { get; set; }
    }
}
