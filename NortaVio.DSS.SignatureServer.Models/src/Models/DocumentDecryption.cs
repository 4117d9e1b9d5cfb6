/*
 * Decryption settings made of an optional encryption type, an optional certificate ID and a PIN
 * code.
 */
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class DocumentDecryption
    {
        public EncryptionType? Type { get; set; }

        public int? CertificateId { get; set; }

        public string PinCode { get; set; }
    }
}
