/*
 * Names the validation result for single-document signing requests and adds no members.
 */
namespace NortaVio.DSS.SignatureServer.Validation
{
    public class SignDocumentRequestValidationResult : EndpointRequestValidationResult<ValidatedSignDocumentRequest>
    {
    }
}
