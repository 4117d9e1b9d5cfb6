using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.Filtration
{
    /// <summary>
    /// Результат запроса списка записей о носителях.
    /// </summary>
    [DataContract]
    public class TokenRecordsResponse
    {
        /// <summary>
        /// Список записей
        /// </summary>
        [DataMember]
        public IList<DssTokenInfo> TokenInfos { get; set; }

        /// <summary>
        /// Количество записей, соответствующих фильтру
        /// </summary>
        [DataMember]
        public int TotalCount { get; set; }

        /// <summary>
        /// Количество записей, попавших в выборку
        /// </summary>
        [DataMember]
        public int AffectedCount { get; set; }
    }
}
