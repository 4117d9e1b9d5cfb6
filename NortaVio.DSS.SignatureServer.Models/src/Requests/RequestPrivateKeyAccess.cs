/*
 * Private key access request holding PublicKeyInfo, Ukm and Mask byte arrays, an optional
 * certificate id, a PIN, and a transaction-creation flag.
 */
using NortaVio.DSS.SignatureServer.Validation;

namespace NortaVio.DSS.SignatureServer.Requests
{
    public class RequestPrivateKeyAccess : IValidatableEndpointRequest
    {
        public byte[] PublicKeyInfo { get; set; }

        public byte[] Ukm { get; set; }

        public int? CertificateId { get; set; }

        public string PinCode { get; set; }

        public byte[] Mask { get; set; }

        public bool IsTransactionCreationRequest { get; set; }
    }
}
