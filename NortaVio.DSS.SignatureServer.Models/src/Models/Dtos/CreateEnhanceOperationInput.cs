/*
 * Input for enhancing a signature: content can come as a stream through IStreamedContent, as a
 * byte array or as a list of DocumentContent, together with DocumentSignature settings, a name and
 * display strings.
 */
using NortaVio.DSS.Common.Service;
using System.Collections.Generic;
using System.IO;

namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class CreateEnhanceOperationInput : CreateSignServerOperationInput, IStreamedContent
    {
        public Stream ContentStream { get; set; }
        public byte[] Content { get; set; }
        public IList<DocumentContent> Documents { get; set; }

        public string Name { get; set; }
        public DocumentSignature Signature { get; set; }

        // для взаимодействия с клиентом - согласования отображаемого документа
        public string DocumentInfo { get; set; }
        public string DocumentType { get; set; }
        public string DisplayDocument { get; set; }
    }
}
