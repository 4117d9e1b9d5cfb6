/*
 * Input for an encryption operation: the content bytes, an operation name and DocumentEncryption
 * settings, along with three display strings that pass through unchanged beside the content.
 */
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class CreateEncryptionOperationInput : CreateSignServerOperationInput
    {
        public DocumentEncryption Encryption { get; set; }
        public byte[] Content { get; set; }
        public string Name { get; set; }

        // для взаимодействия с клиентом - согласования отображаемого документа
        public string DocumentInfo { get; set; }
        public string DocumentType { get; set; }
        public string DisplayDocument { get; set; }
    }
}
