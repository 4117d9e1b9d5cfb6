using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.AuthDataInfos
{
    /// <summary>
    /// Данные почтового ящика
    /// </summary>
    [DataContract]
    public class UserEmailInfo
    {
        /// <summary>
        /// Почтовый ящик
        /// </summary>
        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// Признак подтвержденности
        /// </summary>
        [DataMember]
        public bool Confirmed { get; set; }
    }
}
