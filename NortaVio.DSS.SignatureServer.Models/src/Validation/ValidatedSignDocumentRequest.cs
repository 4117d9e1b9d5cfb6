/*
 * Validated single-document signing request that builds on the document request's content, hash
 * and display text. It adds the signing certificate and its model, signature parameters and type,
 * PIN, data to be signed, and a transaction validation flag. Hash is overridden so that a hashing
 * content stream, when present, supplies the digest.
 */
using NortaVio.DSS.Common.Cryptography;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;
using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Validation
{
    /// <summary>
    /// Провалидированный запрос на подпись документа
    /// </summary>
    public class ValidatedSignDocumentRequest : ValidatedDocumentOperationalRequest, ITransactionValidatableRequest
    {
        private byte[] hash;

        /// <summary>
        /// Сертификат, используемый для подписи
        /// </summary>
        public CertificateWithPrivateKey Certificate { get; set; }

        public Certificate CertificateInfo { get; set; }

        public Dictionary<SignatureParams, string> Parameters { get; set; }

        public string DataToBeSigned { get; set; }

        public string DocumentInfo { get; set; }

        public string Pin { get; set; }

        public SignatureType SignatureType { get; set; }

        public int CertificateId { get; set; }

        public bool IsTransactionValidation { get; set; }

        public StreamWithHashing ContentStream { get; set; }

        public override byte[] Hash
        {
            get
            {
                // ContentStream's ContentHash wins; the stored field is returned only when
                // ContentStream is null or its ContentHash is null. A value set through the setter
                // is therefore ignored once the stream reports a hash.
                return ContentStream?.ContentHash ?? hash;
            }
            set
            {
                hash = value;
            }
        }
    }
}
