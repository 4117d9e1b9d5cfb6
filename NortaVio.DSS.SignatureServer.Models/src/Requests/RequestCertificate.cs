/*
 * Request body for issuing a certificate. It holds an optional authority id, a PIN, a template
 * name, the subject name both as a dictionary and as a raw string, CA parameters keyed by
 * RequestParams, and an IsTransactionCreationRequest flag.
 */
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Validation;
using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Requests
{
    public class RequestCertificate : IValidatableEndpointRequest
    {
        public int? AuthorityId { get; set; }

        public string PinCode { get; set; }

        public string Template { get; set; }

        public IDictionary<string, string> DistinguishedName { get; set; }

        public string RawDistinguishedName { get; set; }

        /// <summary>
        /// Параметры, передаваемые в ЦС
        /// </summary>
        public IDictionary<RequestParams, string> Parameters { get; set; }

        public bool IsTransactionCreationRequest { get; set; }
    }
}
