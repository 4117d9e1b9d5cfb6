namespace NortaVio.DSS.Common.UserManagementService.QRCode
{
    /// <summary>
    /// Полезные данные QR-кода для инициации ключа (KInit.json)
    /// </summary>
    public class QRCodeKInitPayload
    {
        /// <summary>
        /// Payload property names are lower-case, and snake_case where shown, so they map directly
        /// to the JSON field names.
        /// </summary>
        public string kid { get; set; }
        public string uid { get; set; }
        public string service_url { get; set; }
        public byte[] key_content { get; set; }
        public bool activation_required { get; set; }
        public bool weakness { get; set; }
    }
}
