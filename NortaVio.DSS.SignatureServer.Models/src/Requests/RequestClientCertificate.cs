/*
 * Client-supplied certificate request holding an authority id, a Base64-encoded request, a group
 * Guid and CA parameters. Unlike RequestCertificate, it does not implement
 * IValidatableEndpointRequest and has no transaction flag.
 */
using NortaVio.DSS.Common.Service;
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Requests
{
    public class RequestClientCertificate
    {
        public int AuthorityId { get; set; }
        public string CertRequestBase64 { get; set; }
        public Guid GroupId { get; set; }

        /// <summary>
        /// Параметры, передаваемые в ЦС
        /// </summary>
        public IDictionary<RequestParams, string> Parameters { get; set; }
    }
}
