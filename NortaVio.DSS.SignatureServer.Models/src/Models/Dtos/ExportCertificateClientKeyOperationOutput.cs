/*
 * Output whose result is an ExportCertificateClientKeyOperationResult holding PFX bytes.
 */
namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class ExportCertificateClientKeyOperationOutput : CreateSignServerOperationOutput<ExportCertificateClientKeyOperationResult>
    {
    }
}
