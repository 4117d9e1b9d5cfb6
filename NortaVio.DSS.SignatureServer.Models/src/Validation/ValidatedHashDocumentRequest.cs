/*
 * Holds a validated hashing request with the algorithm name, numeric algorithm id and provider
 * type as unsigned values.
 */
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedHashDocumentRequest : ValidatedEndpointRequest<Document>
    {
        public string HashAlgorithm { get; set; }

        public uint HashAlgId { get; set; }

        public uint ProviderType { get; set; }
    }
}
