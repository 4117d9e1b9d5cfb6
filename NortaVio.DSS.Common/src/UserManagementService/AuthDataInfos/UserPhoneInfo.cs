using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.AuthDataInfos
{
    /// <summary>
    /// Данные телефонного номера
    /// </summary>
    [DataContract]
    public class UserPhoneInfo
    {
        /// <summary>
        /// Номер телефона
        /// </summary>
        [DataMember]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Признак подтвержденности
        /// </summary>
        [DataMember]
        public bool Confirmed { get; set; }
    }
}
