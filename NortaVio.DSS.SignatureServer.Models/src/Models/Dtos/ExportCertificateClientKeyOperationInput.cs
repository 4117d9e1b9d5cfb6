/*
 * Input holding a certificate id and the PIN for a key export.
 */
namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class ExportCertificateClientKeyOperationInput
    {
        public int CertificateId { get; set; }
        public string Pin { get; set; }
    }
}
