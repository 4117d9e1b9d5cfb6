/*
 * Plain property bag holding a provider name and type, a hash algorithm id and hash bytes, an
 * object Guid, an encoded message and a prepared PDF with their document ids, a signing time and a
 * signature index.
 */
using System;

namespace NortaVio.DSS.Common.Service
{
    public class PreSignStoredDataStateless
    {
        public string ProviderName { get; set; }
        public uint ProviderType { get; set; }
        public uint HashAlgId { get; set; }
        public byte[] HashValue { get; set; }
        public Guid idObject { get; set; }
        public byte[] encodedMsg { get; set; }
        public string encodedMsgDocId { get; set; }
        public string preparedPDFDocId { get; set; }
        public long signingTime { get; set; }
        public byte[] preparedPDF { get; set; }
        public int signatureIndex { get; set; }
    }
}
