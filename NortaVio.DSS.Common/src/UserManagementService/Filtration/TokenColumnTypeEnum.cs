namespace NortaVio.DSS.Common.UserManagementService.Filtration
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Тип колонки базы данных.
    /// </summary>
    [DataContract]
    public enum TokenColumnTypeEnum
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        [EnumMember]
        Id,

        /// <summary>
        /// SERIAL NUMBER
        /// </summary>
        [EnumMember]
        Serial,

        /// <summary>
        /// Идентификатор пользователя
        /// </summary>
        [EnumMember]
        UserId,

        /// <summary>
        /// Тип токена
        /// </summary>
        [EnumMember]
        TokenType,

        /// <summary>
        /// Серийный номер лицензии
        /// </summary>
        [EnumMember]
        LicenseSerialNumber
    }
}
