/*
 * Validated batch signing request. One certificate with its model, PIN, signature type, parameter
 * set, data to be signed and document info sit beside the inherited Documents list and
 * DocumentPackage raw request.
 */
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;
using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Validation
{
    /// <summary>
    /// Провенная валидацию модель запроса на пакетную подпись документов
    /// </summary>
    public class ValidatedSignDocumentsRequest : ValidatedDocumentsOperationalRequest
    {
        public CertificateWithPrivateKey Certificate { get; set; }

        public Certificate CertificateInfo { get; set; }

        public Dictionary<SignatureParams, string> Parameters { get; set; }

        public string DataToBeSigned { get; set; }

        public string Pin { get; set; }

        public SignatureType SignatureType { get; set; }

        public int CertificateId { get; set; }

        public string DocumentInfo { get; set; }
    }
}
