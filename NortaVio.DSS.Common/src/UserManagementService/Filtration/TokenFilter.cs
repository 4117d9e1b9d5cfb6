using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.Filtration
{
    /// <summary>
    /// Фильтры
    /// </summary>
    [DataContract]
    public class TokenFilter
    {
        /// <summary>
        /// Свойство объекта
        /// </summary>
        [DataMember]
        public TokenColumnTypeEnum Column { get; set; }

        /// <summary>
        /// Операция фильтра
        /// </summary>
        [DataMember]
        public FilterOperationEnum Operation { get; set; }

        /// <summary>
        /// Значение свойства
        /// </summary>
        /// <remarks>StringValue, IntValue, BoolValue, DateTimeValue, GuidValue</remarks>
        [DataMember]
        public object Value { get; set; }
    }
}
