using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.Filtration
{
    /// <summary>
    /// Результат запроса списка записей о пользователях.
    /// </summary>
    [DataContract]
    public class UserRecordsResponse
    {
        /// <summary>
        /// Список записей
        /// </summary>
        [DataMember]
        public IList<DssUserInfo> UserInfos { get; set; }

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
