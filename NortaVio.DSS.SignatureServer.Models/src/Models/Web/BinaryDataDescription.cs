using System;
using System.Runtime.Serialization;

namespace NortaVio.DSS.SignatureServer.Models.Web
{
    /// <summary>
    /// Description of input data; Content fields are carried only in requests.
    /// </summary>
    public class BinaryDataDescription
    {
        /// <summary>
        /// Идентификатор данных
        /// </summary>
        public String RefId { get; set; }

        /// <summary>
        /// Идентификатор связанных данных
        /// </summary>
        public String RelatedRefId { get; set; }

        /// <summary>
        /// Контент ( не должен содержаться в ответах сервиса )
        /// </summary>
        public byte[] Content { get; set; }

        /// <summary>
        /// Контент ( не должен содержаться в ответах сервиса )
        /// </summary>
        public byte[] RelatedContent { get; set; }

        /// <summary>
        /// Пользовательская аннотация данных
        /// </summary>
        public String ContentInfo { get; set; }

        /// <summary>
        /// Пользовательская аннотация связанных данных
        /// </summary>
        public String RelatedContentInfo { get; set; }

        /// <summary>
        /// MIME-тип данных
        /// </summary>
        public String ContentType { get; set; }

        /// <summary>
        /// Optional position of the data in a multi-document request.
        /// </summary>
        public Int32? Order { get; set; }

        /// <summary>
        /// IDocumentData для чтения данных компонентом WCF
        /// </summary>
        [IgnoreDataMember]
        public StreamWithHashing ContentStream { get; set; }

        /// <summary>
        /// Excluded from serialization, so it stays only on the server side.
        /// </summary>
        [IgnoreDataMember]
        public string ConfirmationStatus { get; set; }
    }
}
