using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Политика доступа с дополнительными параметрами.
    /// </summary>
    [DataContract]
    public class DSSPolicyEx : DSSPolicy
    {
        /// <summary>
        /// Типы разрешенных сервисов
        /// </summary>
        [DataMember]
        public ServiceType AllowedServiceTypes { get; set; }
    }
}
