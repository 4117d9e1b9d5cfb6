/*
 * Binary data named by a reference id whose bytes come from a Stream assigned from outside; it
 * does not accept a set hash and supports streaming by default.
 */
using System;
using System.IO;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class ReferenceBinaryData : BinaryData
    {
        public ReferenceBinaryData(string refId) : base(refId)
        {

        }

        public Stream Stream { get; set; }

        public override bool CanSetHash
        {
            get { return false; }
        }
        /// <summary>
        /// Starts as true, while the byte-array variant's auto-property starts as false.
        /// </summary>
        public override bool SupportsStreaming { get; set; } = true;

        public override byte[] Hash { get; set; }

        public override Int32 HashAlg { get; set; }

        public override Stream GetStream()
        {
            return Stream;
        }

        public override byte[] GetBytes()
        {
            using (var memoryStream = new MemoryStream())
            {
                // CopyTo reads from the stream's current position, so a stream that has already
                // been read gives only its remaining bytes; the stream is not disposed here.
                Stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
