/*
 * Holds the result of parsing encrypted content: for each document, a list of certificate ids, its
 * content, the original reference id and a status with error text; the operation result collects
 * these in one list.
 */
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class DecryptParseResult
    {
        public System.Collections.Generic.IList<int> CertificateIds { get; set; }
        public byte[] Content { get; set; }
        public string OriginalRefId { get; set; }

        public String Status { get; set; }
        public String Error { get; set; }
        public String ErrorDescription { get; set; }
    }

    public class DecryptParseOperationResult
    {
        public IList<DecryptParseResult> ParsedDocuments { get; set; }
    }
}
