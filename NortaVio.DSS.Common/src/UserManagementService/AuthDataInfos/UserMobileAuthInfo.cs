using System;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.AuthDataInfos
{
    /// <summary>
    /// Данные мобильной аутентификации пользователя
    /// </summary>
    [DataContract]
    public class UserMobileAuthInfo
    {
        /// <summary>
        /// Identifier of the user owning the mobile authentication key.
        /// </summary>
        [DataMember]
        public string UserId { get; set; }

        /// <summary>
        /// Дата окончания срока действия ключа
        /// </summary>
        [DataMember]
        public DateTime KeyExpirationTime { get; set; }

        /// <summary>
        /// Признак того, что приложение установлено
        /// </summary>
        [DataMember]
        public bool IsInstalled { get; set; }

        /// <summary>
        /// DateTime is a value type, so an unset date goes over the wire as DateTime.MinValue, not
        /// null.
        /// </summary>
        [DataMember]
        public DateTime InstallDate { get; set; }

        /// <summary>
        /// Flags a key that is present but not yet in effect.
        /// </summary>
        [DataMember]
        public bool HasDelayedKey { get; set; }

        /// <summary>
        /// Version number of the mobile authentication key.
        /// </summary>
        [DataMember]
        public int KeyVersion { get; set; }
    }
}
