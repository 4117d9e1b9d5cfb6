using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    /// <summary>
    /// Дополнительные свойства пользователя
    /// </summary>
    [DataContract]
    public class UserProperty
    {
        /// <summary>
        /// Идентификатор типа свойства
        /// </summary>
        [DataMember]
        public UserPropertyType PropertyType { get; set; }

        /// <summary>
        /// Значение свойства
        /// </summary>
        [DataMember]
        public object Value { get; set; }
    }
}
