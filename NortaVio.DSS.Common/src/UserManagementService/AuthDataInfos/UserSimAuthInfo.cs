using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.AuthDataInfos
{
    /// <summary>
    /// Данные аутентификации на СИМ карте
    /// </summary>
    [DataContract]
    public class UserSimAuthInfo
    {
        /// <summary>
        /// Идентификатор СИМ карты
        /// </summary>
        [DataMember]
        public string IccId { get; set; }

        /// <summary>
        /// Идентификатор апплета
        /// </summary>
        [DataMember]
        public string ProfileId { get; set; }

        /// <summary>
        /// Номер телефона на карте
        /// </summary>
        [DataMember]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Код активации
        /// </summary>
        [DataMember]
        public string ActivationCode { get; set; }

        /// <summary>
        /// Последний известный статус.
        /// </summary>
        [DataMember]
        public byte LastKnownStatus { get; set; }
    }
}
