namespace NortaVio.DSS.Common.UserManagementService
{
    /// <summary>
    /// Plain holder with no checks. SignerCertBase64 is a string, not decoded bytes.
    /// </summary>
    public class TokenAuthTokenInfo
    {
        /// <summary>
        /// Имя токена.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Серийный номер сертификата токена.
        /// </summary>
        public string CertSerialNumber { get; set; }

        /// <summary>
        /// Имя сертификата токена.
        /// </summary>
        public string CertificateName { get; set; }

        /// <summary>
        /// Сертификат системы, зарегистрировавшей токен.
        /// </summary>
        public string SignerCertBase64 { get; set; }

    }
}
