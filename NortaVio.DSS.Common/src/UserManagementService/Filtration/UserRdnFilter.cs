using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.Filtration
{
    /// <summary>
    /// Фильтр по RDN компонентам пользователя
    /// </summary>
    [DataContract]
    public class UserRdnFilter
    {
        /// <summary>
        /// Ид RDN компонента
        /// </summary>
        [DataMember]
        public int RdnId { get; set; }

        /// <summary>
        /// Операция
        /// </summary>
        [DataMember]
        public FilterOperationEnum Operation { get; set; }

        /// <summary>
        /// Значение
        /// </summary>
        [DataMember]
        public string Value { get; set; }
    }
}
