using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Реквизиты расширения сертификата.
    /// </summary>
    [DataContract]
    public class CertExtensionData
    {
        /// <summary>
        /// Объектный идентификатор расширения
        /// </summary>
        [DataMember]
        public string Oid { get; set; }

        /// <summary>
        /// Значение расширения
        /// </summary>
        [DataMember]
        public byte[] Value { get; set; }

        /// <summary>
        /// Признак критичности расширения
        /// </summary>
        [DataMember]
        public bool Critical { get; set; }

    }
}
