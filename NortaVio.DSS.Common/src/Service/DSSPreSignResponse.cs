using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Output of the first signing step. The client signs HashValue and refers back to the cached
    /// state by СacheObjectId. That name starts with a Cyrillic letter, so match it exactly in code
    /// and on the wire.
    /// </summary>
    [DataContract]
    public class DSSPreSignResponse
    {
        /// <summary>
        /// Ид закэшированого объекта
        /// </summary>
        [DataMember]
        public string СacheObjectId { get; set; }

        /// <summary>
        /// Hash от подписываемых данных
        /// </summary>
        [DataMember]
        public byte[] HashValue { get; set; }
    }
}
