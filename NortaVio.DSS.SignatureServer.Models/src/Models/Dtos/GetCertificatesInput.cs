/*
 * Certificate lookup filters: a nullable id, a thumbprint string and a hex thumbprint string.
 */
namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class GetCertificatesInput
    {
        public int? Id { get; set; }
        public string Thumbprint { get; set; }
        public string ThumbprintHex { get; set; }
    }
}
