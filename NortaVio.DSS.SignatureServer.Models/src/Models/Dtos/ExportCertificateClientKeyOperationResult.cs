/*
 * Result of the export: only the PFX bytes, with no separate password field.
 */
namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class ExportCertificateClientKeyOperationResult
    {
        public byte[] Pfx { get; set; }
    }
}
