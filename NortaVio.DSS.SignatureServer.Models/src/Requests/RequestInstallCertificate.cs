/*
 * Body for installing a Base64 certificate, with a server-side flag and an optional CspId.
 */
using System;

namespace NortaVio.DSS.SignatureServer.Requests
{
    public class RequestInstallCertificate
    {
        public string Base64Certificate { get; set; }

        public bool IsServerSideCertificate { get; set; }

        public Guid? CspId { get; set; }
    }
}
