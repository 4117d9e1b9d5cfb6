/*
 * Adds QR code strings and a Base32 secret to UserOtpTokenInfo for serialization; nothing here
 * derives one field from another.
 */
namespace NortaVio.DSS.Common.UserManagementService.AuthDataInfos
{
    using System.Runtime.Serialization;

    [DataContract]
    public class UserAppOtpTokenInfo : UserOtpTokenInfo
    {
        /// <summary>
        /// QR-код.
        /// </summary>
        [DataMember]
        public string QrCode { get; set; }

        [DataMember]
        public string QrCodeData { get; set; }

        /// <summary>
        /// Секретный ключ в формате Base32.
        /// </summary>
        [DataMember]
        public string SecretBase32 { get; set; }
    }
}
