using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Политики криптопровайдера
    /// </summary>
    [DataContract]
    public class DSSCSPPolicy
    {
        /// <summary>
        /// Идентификатор пользовательской политики
        /// </summary>
        [DataMember]
        public Guid ID { get; set; }

        /// <summary>
        /// Идентификатор стандартной политики
        /// </summary>
        [DataMember]
        public Guid GroupID { get; set; }

        /// <summary>
        /// Идентификатор типа сертификатов
        /// </summary>
        [DataMember]
        public int TypeID { get; set; }

        /// <summary>
        /// Имя криптопровайдера
        /// </summary>
        [DataMember]
        public string ProviderName { get; set; }

        /// <summary>
        /// Тип криптопровайдера
        /// </summary>
        [DataMember]
        public int ProviderType { get; set; }

        /// <summary>
        /// Длина ключа
        /// </summary>
        [DataMember]
        public int KeyLength { get; set; }

        /// <summary>
        /// Список поддерживаемых хэш-алгоритмов
        /// </summary>
        [DataMember]
        public List<string> HashAlgorithms { get; set; }

        /// <summary>
        /// Описание политики
        /// </summary>
        [DataMember]
        public string Description { get; set; }
    }
}
