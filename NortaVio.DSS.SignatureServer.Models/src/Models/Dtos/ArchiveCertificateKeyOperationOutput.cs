/*
 * Operation output whose result type is NoResult, so it carries no payload.
 */
namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class ArchiveCertificateKeyOperationOutput : CreateSignServerOperationOutput<NoResult>
    {
    }
}
