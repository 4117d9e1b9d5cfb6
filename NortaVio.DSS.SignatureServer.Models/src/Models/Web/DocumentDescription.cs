using System;

namespace NortaVio.DSS.SignatureServer.Models.Web
{
    /// <summary>
    /// Описание входного документа
    /// </summary>
    public class DocumentDescription
    {
        /// <summary>
        /// Идентификатор документа
        /// </summary>
        public String RefId { get; set; }

        /// <summary>
        /// Идентификатор связанного документа
        /// </summary>
        public String RelatedRefId { get; set; }
    }
}
