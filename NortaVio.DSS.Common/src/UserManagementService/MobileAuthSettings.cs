using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    /// <summary>
    /// Mobile authenticator settings that are part of UmsPolicy.
    /// </summary>
    [DataContract]
    public class MobileAuthSettings
    {
        /// <summary>
        /// Требовать отпечаток устройства (appid + IMEI) для всех аутентификаций и подтверждений
        /// </summary>
        [DataMember]
        public bool DeviceFingerprintRequired { get; set; }

        /// <summary>
        /// Разбивать сообщение с KeyInfo на части для облегчения распознавания кода
        /// </summary>
        [DataMember]
        public bool KeyInfoDivideRequired { get; set; }
    }
}
