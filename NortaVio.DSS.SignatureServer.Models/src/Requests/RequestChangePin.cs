/*
 * Asks to replace a certificate's PIN with old and new values; CertificateId is nullable, so the
 * target may be left unspecified.
 */
using NortaVio.DSS.SignatureServer.Validation;

namespace NortaVio.DSS.SignatureServer.Requests
{
    public class RequestChangePin : IValidatableEndpointRequest
    {
        public string OldPin { get; set; }
        public string NewPin { get; set; }
        public int? CertificateId { get; set; }
        public bool IsTransactionCreationRequest { get; set; }
    }
}
