/*
 * Operation identified by a DSSActions code, with name/value parameters. Its payload comes as one
 * byte array, a list of documents or a stream through IStreamedContent.
 */
using System.Collections.Generic;
using System.IO;
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class DssTransaction : IStreamedContent
    {
        public DSSActions OperationCode { get; set; }

        public List<DssTransactionParameter> Parameters { get; set; }

        public byte[] Document { get; set; }

        public IList<DocumentContent> Documents { get; set; }

        public Stream ContentStream { get; set; }
    }
}
