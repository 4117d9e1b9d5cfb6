/*
 * Binary data held wholly in memory, marked temporary at creation and able to take a hash that is
 * set from outside.
 */
using System;
using System.IO;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class ByteArrayBinaryData : BinaryData
    {
        public ByteArrayBinaryData(Byte[] data, string contentType, string contentInfo)
        {
            Data = data;
            ContentInfo = contentInfo;
            ContentType = contentType;
            // Reads data.Length, so a null array throws NullReferenceException before the object
            // exists.
            ContentLength = data.Length;

            IsTemporary = true;
        }

        public Byte[] Data { get; }

        public override Int32 HashAlg { get; set; }

        public override bool CanSetHash
        {
            get { return true; }
        }

        public override bool SupportsStreaming { get; set; }

        public override byte[] Hash { get; set; }

        public override Stream GetStream()
        {
            // Each call wraps the same array in a new stream, so every read starts at position
            // zero and no bytes are copied.
            return new MemoryStream(Data);
        }

        public override byte[] GetBytes()
        {
            return Data;
        }
    }
}
