/*
 * Output whose result is a DecryptParseOperationResult with one entry per parsed document.
 */
namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class DecryptParseOperationOutput : CreateSignServerOperationOutput<DecryptParseOperationResult>
    {
    }
}
