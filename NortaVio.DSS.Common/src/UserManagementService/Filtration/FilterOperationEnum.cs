namespace NortaVio.DSS.Common.UserManagementService.Filtration
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Перечисление операторов для фильтра.
    /// </summary>
    [DataContract]
    public enum FilterOperationEnum
    {
        /// <summary>
        /// Равно.
        /// </summary>
        [EnumMember]
        Equal = 0,

        /// <summary>
        /// Не равно.
        /// </summary>
        [EnumMember]
        NotEqual = 1,

        /// <summary>
        /// Похоже.
        /// </summary>
        [EnumMember]
        Like = 2,

        /// <summary>
        /// Больше.
        /// </summary>
        [EnumMember]
        Greater = 3,

        /// <summary>
        /// Меньше.
        /// </summary>
        [EnumMember]
        Less = 4
    }
}
