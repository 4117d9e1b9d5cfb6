namespace NortaVio.DSS.Common.UserManagementService.Filtration
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Тип колонки базы данных.
    /// </summary>
    [DataContract]
    public enum ColumnTypeEnum
    {
        /// <summary>
        /// Логин
        /// </summary>
        [EnumMember]
        Login = 0,

        /// <summary>
        /// Номер телефона
        /// </summary>
        [EnumMember]
        PhoneNumber = 1,

        /// <summary>
        /// Электронная почта
        /// </summary>
        [EnumMember]
        Email = 2,

        /// <summary>
        /// Дата создания
        /// </summary>
        [EnumMember]
        CreateDate = 3,

        /// <summary>
        /// Идентификатор группы
        /// </summary>
        [EnumMember]
        GroupId = 4
    }
}
