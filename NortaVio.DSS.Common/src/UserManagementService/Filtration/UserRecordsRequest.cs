using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.Filtration
{
    /// <summary>
    /// Запрос списка записей о пользователях
    /// </summary>
    [DataContract]
    public class UserRecordsRequest
    {
        /// <summary>
        /// Начальная позиция записей в выборке
        /// </summary>
        [DataMember]
        public int StartPosition { get; set; }

        /// <summary>
        /// Конечная позиция записей в выборке
        /// </summary>
        [DataMember]
        public int EndPosition { get; set; }

        /// <summary>
        /// Фильтры
        /// </summary>
        [DataMember]
        public IList<UserFilter> Filters { get; set; }
    }
}
