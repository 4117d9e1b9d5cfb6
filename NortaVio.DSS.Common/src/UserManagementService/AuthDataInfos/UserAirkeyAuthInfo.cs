using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.AuthDataInfos
{
    /// <summary>
    /// Данные AIRKEY аутентификации пользователя
    /// </summary>
    [DataContract]
    public class UserAirKeyAuthInfo
    {
        /// <summary>
        /// Identifier of the user owning the key. The expiration below is non-nullable, so a
        /// missing date arrives as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public string UserId { get; set; }

        /// <summary>
        /// Срок действия ключа.
        /// </summary>
        [DataMember]
        public System.DateTime KeyExpirationTime { get; set; }
    }
}
