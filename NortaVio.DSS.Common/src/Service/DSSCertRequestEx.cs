using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Параметры запроса на выдачу сертификата с указанием типа запрашиваемого сертификата.
    /// </summary>
    [DataContract]
    public class DSSCertRequestEx : DSSCertRequest
    {
        /// <summary>
        /// Тип выдаваемого сертификата
        /// </summary>
        [DataMember]
        public CertificateType CertificateType { get; set; }

    }
}
