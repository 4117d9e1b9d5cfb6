namespace NortaVio.DSS.Common.UserManagementService.AuthDataInfos
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Holds Serial, ActivationCode and KeyBlob as plain strings, with no checks.
    /// </summary>
    [DataContract]
    public class UserMyDssDeskAuthInfo
    {
        /// <summary>
        /// Серийный номер токена.
        /// </summary>
        [DataMember]
        public string Serial { get; set; }

        /// <summary>
        /// Код активации, указываемый пользователем.
        /// </summary>
        [DataMember]
        public string ActivationCode { get; set; }

        /// <summary>
        /// Ключ из кода активации, зашифрованный на SecurityBase64 пользователя в формате JSON блоба.
        /// </summary>
        [DataMember]
        public string KeyBlob { get; set; }
    }
}
