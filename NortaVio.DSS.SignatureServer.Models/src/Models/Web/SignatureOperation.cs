using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Models.Web
{
    /// <summary>
    /// Signing request; detached signatures may cover several documents.
    /// </summary>
    public class SignatureOperation
    {
        /// <summary>
        /// Коллекция входных документов (т.к. при отделённой подписи может быть более одного документа)
        /// </summary>
        public List<BinaryDataDescription> Documents { get; set; }

        /// <summary>
        /// Параметры подписи
        /// </summary>
        public DocumentSignature Signature { get; set; }

    }
}
