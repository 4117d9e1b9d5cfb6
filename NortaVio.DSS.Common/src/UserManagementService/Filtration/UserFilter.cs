using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.Filtration
{
    /// <summary>
    /// Фильтры
    /// </summary>
    [DataContract]
    public class UserFilter
    {
        /// <summary>
        /// Свойство объекта
        /// </summary>
        [DataMember]
        public ColumnTypeEnum Column { get; set; }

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
