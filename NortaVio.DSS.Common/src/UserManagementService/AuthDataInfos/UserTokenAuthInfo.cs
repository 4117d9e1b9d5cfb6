using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.AuthDataInfos
{
    /// <summary>
    /// Данные USB-токена
    /// </summary>
    [DataContract]
    public class UserTokenAuthInfo
    {
        /// <summary>
        /// Имя устройства
        /// </summary>
        [DataMember]
        public string DeviceName { get; set; }

        /// <summary>
        /// Имя обладателя сертификата
        /// </summary>
        [DataMember]
        public string CertCommonName { get; set; }

        /// <summary>
        /// Серийный номер сертификата
        /// </summary>
        [DataMember]
        public string CertSerialNumber { get; set; }
    }
}
