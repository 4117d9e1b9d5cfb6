using System;
using System.IO;

namespace NortaVio.DSS.SignatureServer.Models
{
    using Common.Service;

    /// <summary>
    /// Document content plus its metadata; subclasses decide whether content comes from memory or
    /// from a stream.
    /// </summary>
    public abstract class BinaryData
    {
        protected BinaryData()
        {

        }

        /// <summary>
        /// refId must not be null; the id is fixed after construction.
        /// </summary>
        protected BinaryData(String refId)
        {
            RefId = refId ?? throw new ArgumentNullException("refId");
        }

        protected BinaryData(BinaryData relateData)
        {
            RelateData = relateData ?? throw new ArgumentNullException("relateData");
        }

        protected BinaryData(String refId, BinaryData relateData)
        {
            RefId = refId ?? throw new ArgumentNullException("refId");
            RelateData = relateData ?? throw new ArgumentNullException("relateData");
        }

        public String RefId { get; }
        public String ContentInfo { get; set; }
        public String ContentType { get; set; }

        /// <summary>
        /// Nullable because a streamed source may not know its length.
        /// </summary>
        public Int64? ContentLength { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is a temporary object. 
        /// Temporary objects are being removed from BinaryDataCache by lifetime or when the cache is cleared
        /// </summary>
        public Boolean IsTemporary { get; set; }

        /// <summary>
        /// Gets or sets the data that "owns" the current data. Null if there is no such data
        /// </summary>
        public BinaryData RelateData { get; set; }

        public String ConfirmationStatus { get; set; }

        public PreSignStoredDataStateless PreSignParams { get; set; }

        /// <summary>
        /// True when a precomputed hash may be assigned instead of one computed from the content.
        /// </summary>
        public abstract bool CanSetHash { get; }
        public abstract bool SupportsStreaming { get; set; }
        public abstract Byte[] Hash { get; set; }

        public abstract Int32 HashAlg { get; set; }
        public abstract Stream GetStream();
        public abstract Byte[] GetBytes();

        /// <summary>
        /// Используется для InsertingSignedHash. Подпись, вычисленная на клиенте.
        /// </summary>
        public byte[] SignedHash { get; set; }

        public String ClientSignedDocId { get; set; }
        public BinaryData ClientSignedDoc { get; set; }

        public String ClientDecryptedDocId { get; set; }
        public BinaryData ClientDecryptedDoc { get; set; }
    }
}
