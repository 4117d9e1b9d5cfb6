/*
 * Stored certificate record holding the owner, a validity window, the thumbprint, the
 * Base64-encoded certificate, an optional private key ID and a friendly name. The notification
 * messages read its ID, FriendlyName and Base64Certificate.
 */
using System;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class Certificate
    {
        public int ID { get; set; }

        public string UserID { get; set; }

        public DateTime ValidAfter { get; set; }

        public DateTime ValidBefore { get; set; }

        public string Thumbprint { get; set; }

        /// <summary>
        /// Nullable, so a record can exist without a linked key.
        /// </summary>
        public int? PrivateKeyID { get; set; }

        public string Base64Certificate { get; set; }

        public int CertificateAuthorityID { get; set; }

        public int Status { get; set; }

        public string CertID { get; set; }

        /// <summary>
        /// Is default certificate for user sertificate auth
        /// </summary>
        public bool IsDefault { get; set; }

        public string FriendlyName { get; set; }
    }
}
