using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.Filtration
{

    /// <summary>
    ///     Класс - аргумент для GetRecordsPartRest.
    /// </summary>
    [DataContract]
    public class TokenRecordsRequestRest : TokenRecordsRequest
    {
        /// <summary>
        ///     Тип колонки для сортировки.
        /// </summary>
        [DataMember]
        public TokenColumnTypeEnum? OrderColumn { get; set; }

        /// <summary>
        ///     Направление сортировки.
        /// </summary>
        [DataMember]
        public FilterOrdersEnum OrderDirection { get; set; }
    }
}
