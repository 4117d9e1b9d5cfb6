/*
 * Output of the delete operation, carrying NoResult, so no payload is returned.
 */
namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class DeleteCertificateKeyArchivedOperationOuput : CreateSignServerOperationOutput<NoResult>
    {
    }
}
