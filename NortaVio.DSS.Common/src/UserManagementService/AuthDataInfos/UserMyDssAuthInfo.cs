using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.AuthDataInfos
{
    /// <summary>
    /// Данные аутентификации DSS
    /// </summary>
    [DataContract]
    public class UserMyDssAuthInfo
    {
        /// <summary>
        /// Серийный номер ключа DSS.
        /// </summary>
        [DataMember]
        public string Serial { get; set; }

        /// <summary>
        /// Код активации ключа DSS.
        /// </summary>
        [DataMember]
        public string ActivationCode { get; set; }

        /// <summary>
        /// Ключевая информация.
        /// </summary>
        [DataMember]
        public string KeyBlob { get; set; }
    }
}
