namespace NortaVio.DSS.Common.UserManagementService.QRCode
{
    /// <summary>
    /// Полезные данные QR-кода для верификации (Verification.json)
    /// </summary>
    public class QRCodeVerificatonPayload
    {
        /// <summary>
        /// Seed and nonce are byte arrays, whereas MyDssVerifyKeyRequest carries Nonce as a string.
        /// </summary>
        public string kid { get; set; }
        public string uid { get; set; }
        public string service_url { get; set; }
        public byte[] seed { get; set; }
        public byte[] nonce { get; set; }
    }
}
