using System;
using System.IO;
using System.Security.Cryptography;

namespace NortaVio.DSS.SignatureServer
{
    /// <summary>
    /// Поток для чтения данных, который по мере чтения вычисляет их хэш.
    /// </summary>
    public class StreamWithHashing : Stream
    {
        private readonly Stream inner;
        private readonly HashAlgorithm hashAlgorithm;

        public StreamWithHashing(Stream inner, HashAlgorithm hashAlgorithm)
        {
            this.inner = inner ?? throw new ArgumentNullException(nameof(inner));
            this.hashAlgorithm = hashAlgorithm ?? throw new ArgumentNullException(nameof(hashAlgorithm));
        }

        /// <summary>
        /// Хэш прочитанных данных; null, пока поток не прочитан до конца.
        /// </summary>
        public byte[] ContentHash { get; private set; }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var read = inner.Read(buffer, offset, count);
            if (ContentHash != null) { return read; }
            if (read > 0)
            {
                hashAlgorithm.TransformBlock(buffer, offset, read, null, 0);
            }
            else
            {
                hashAlgorithm.TransformFinalBlock(new byte[0], 0, 0);
                ContentHash = hashAlgorithm.Hash;
            }
            return read;
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => inner.Length;
        public override long Position { get => inner.Position; set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
                hashAlgorithm.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
