using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.Filtration
{
    /// <summary>
    ///     Класс - аргумент для GetRecordsPartRest.
    /// </summary>
    [DataContract]
    public class UserRecordsRequestRest : UserRecordsRequest
    {
        /// <summary>
        ///     Тип колонки для сортировки.
        /// </summary>
        [DataMember]
        public ColumnTypeEnum? OrderColumn { get; set; }

        /// <summary>
        ///     Направление сортировки.
        /// </summary>
        [DataMember]
        public FilterOrdersEnum OrderDirection { get; set; }
    }
}
