using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Сертификат
    /// </summary>
    [DataContract]
    public class DSSCertificateEx : DSSCertificate
    {
        /// <summary>
        /// Тип сертификата.
        /// </summary>
        [DataMember]
        public CertificateType CertificateType { get; set; }

        /// <summary>
        /// Количество оставшихся попыток для ввода ПИН кода.
        /// </summary>
        [DataMember]
        public int RemainingPinAttempts { get; set; }
    }
}
