/*
 * Names the validation result for batch signing requests and adds no members.
 */
namespace NortaVio.DSS.SignatureServer.Validation
{
    public class SignDocumentsRequestValidationResult : EndpointRequestValidationResult<ValidatedSignDocumentsRequest>
    {
    }
}
