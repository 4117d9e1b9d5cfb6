using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.AuthDataInfos
{
    /// <summary>
    /// Данные OTP-токена
    /// </summary>
    [DataContract]
    public class UserOtpTokenInfo
    {
        /// <summary>
        /// Серийный номер OTP-токена
        /// </summary>
        [DataMember]
        public string Serial { get; set; }

        /// <summary>
        /// Тип OTP-токена
        /// </summary>
        [DataMember]
        public string Type { get; set; }
    }
}
