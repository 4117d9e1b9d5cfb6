/*
 * Output whose result is a BinaryOperationResult listing the per-document outcomes.
 */
namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    using NortaVio.DSS.Common.Service;

    public class CreateEnhanceOperationOutput : CreateSignServerOperationOutput<BinaryOperationResult>
    {
    }
}
