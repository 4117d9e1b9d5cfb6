using NortaVio.DSS.Common.Service;
using System.Collections.Generic;
using System.IO;

namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    /// <summary>
    /// Content can be given as a stream, a byte array or a list of documents.
    /// </summary>
    public class CreateHashOperationInput : CreateSignServerOperationInput, IStreamedContent
    {
        public Stream ContentStream { get; set; }

        /// <summary>
        ///     Данные для фомирования электронной подписи
        /// </summary>
        public byte[] Content { get; set; }
        public IList<DocumentContent> Documents { get; set; }

        /// <summary>
        /// Имя операции
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Hash carries the hashing parameters.
        /// </summary>
        public DocumentHash Hash { get; set; }

        // для взаимодействия с клиентом - согласования отображаемого документа
        public string DocumentInfo { get; set; }
        /// <summary>
        /// DocumentType and DisplayDocument are used to agree with the client on the displayed
        /// document.
        /// </summary>
        public string DocumentType { get; set; }
        public string DisplayDocument { get; set; }
    }
}
