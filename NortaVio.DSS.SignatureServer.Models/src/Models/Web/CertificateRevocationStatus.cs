using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Models.Web
{
    /// <summary>
    /// Requested revocation state for a certificate, with reason details in RevocationInfo.
    /// </summary>
    public class CertificateRevocationStatus
    {
        public DSSCertificateStatusEnum Value { get; set; }
        public RevocationInfo RevocationInfo { get; set; }
        /// <summary>
        /// ПИН-код (произвольный набор символов)
        /// Заполняется в случае, если центр сертификации не разрешает изменять состояние корня
        /// цепочки строить запрос на изменение состояния удостоверяющего центра для сертификата,
        /// выпущенного подразделением
        /// </summary>
        public string PinCode { get; set; }
        /// <summary>
        /// Идентификатор активного самоподписанного сертификата удостоверяющего центра, в случае, если actcert указан, то constrcert не учитывается
        /// </summary>
        public int ActiveCertId { get; set; }
    }
}
