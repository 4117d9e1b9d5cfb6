/*
 * Carries the outcome of a policy check. IsError is true only when Error is non-empty, so the
 * parameterless constructor, or a null or empty error, means success.
 */
namespace NortaVio.DSS.SignatureServer.Validation
{
    public class PolicyValidationResult
    {
        public PolicyValidationResult() { }

        public PolicyValidationResult(string error, string errorDescription = null)
        {
            Error = error;
            ErrorDescription = errorDescription;
        }

        public string Error { get; set; }

        public bool IsError => !string.IsNullOrEmpty(Error);

        public string ErrorDescription { get; set; }
    }
}
