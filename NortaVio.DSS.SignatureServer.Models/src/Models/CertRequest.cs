using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Models
{
    /// <summary>
    /// Certificate request record; its ID and Status are copied into request events.
    /// </summary>
    public class CertRequest
    {
        public int ID { get; set; }

        public string UserID { get; set; }

        public string Base64Request { get; set; }

        public int? PrivateKeyID { get; set; }

        public int CertificateAuthorityID { get; set; }

        public DSSRequestStatusEnum Status { get; set; }

        /// <summary>
        /// Request identificator on certificate authority
        /// </summary>
        public string CertRequestID { get; set; }

        /// <summary>
        /// Reference on final certificate
        /// </summary>
        public int? CertificateId { get; set; }
    }
}
