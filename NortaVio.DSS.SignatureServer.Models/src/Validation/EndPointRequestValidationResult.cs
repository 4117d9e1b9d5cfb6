/*
 * Pairs a validated request with error text. IsError depends only on Error being non-empty, so
 * ErrorDescription alone never marks a failure.
 */
using NortaVio.DSS.SignatureServer.Validation;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class EndpointRequestValidationResult<TValidatedRequest>
    {
        public bool IsError => !string.IsNullOrEmpty(Error);
        public string Error { get; set; }
        public string ErrorDescription { get; set; }
        public TValidatedRequest ValidatedRequest { get; set; }
    }
}
