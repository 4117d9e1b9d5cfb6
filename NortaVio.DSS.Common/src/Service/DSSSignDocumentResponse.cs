using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Результат выполнения операции подписи, который возвращается на сторону клиента
    /// </summary>
    [DataContract]
    public class DSSSignDocumentResponse
    {
        /// <summary>
        /// Signed outputs, one entry per successfully signed document.
        /// </summary>
        [DataMember]
        public List<byte[]> Results { get; set; }

        /// <summary>
        /// Faults for documents that could not be signed, carried alongside Results rather than
        /// thrown.
        /// </summary>
        [DataMember]
        public List<DssFault> Errors { get; set; }
    }
}
