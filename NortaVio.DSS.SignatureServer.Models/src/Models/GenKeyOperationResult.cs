/*
 * Result of key generation: a numeric id and the certificate as a Base64 string.
 */
namespace NortaVio.DSS.SignatureServer.Models
{
    public class GenKeyOperationResult
    {
        public int ID { get; set; }
        public string CertificateBase64 { get; set; }
    }
}
