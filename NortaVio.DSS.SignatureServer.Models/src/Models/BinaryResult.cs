/*
 * Holds the outcome for one processed document: the new and original reference ids with their
 * annotations, the resulting bytes, and a status with error text.
 */
using System;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class BinaryResult
    {
        public String RefId { get; set; }
        public String ContentInfo { get; set; }
        public String OriginalRefId { get; set; }
        public String OriginalContentInfo { get; set; }
        public byte[] Content { get; set; }

        public String Status { get; set; }
        public String Error { get; set; }
        public String ErrorDescription { get; set; }
    }
}
