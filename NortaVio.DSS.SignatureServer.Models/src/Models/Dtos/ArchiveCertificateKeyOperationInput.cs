/*
 * Carries a certificate id together with PFX bytes and a PIN string as operation input.
 */
namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class ArchiveCertificateKeyOperationInput
    {
        public int CertificateId { get; set; }
        public byte[] Pfx { get; set; }
        public string Pin { get; set; }
    }
}
