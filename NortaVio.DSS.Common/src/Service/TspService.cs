using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Сервис штампов времени
    /// </summary>
    [DataContract]
    public class TspService
    {
        /// <summary>
        /// Имя сервиса
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Отображаемое имя сервиса
        /// </summary>
        [DataMember]
        public string Title { get; set; }

        /// <summary>
        /// Адрес сервиса
        /// </summary>
        [DataMember]
        public string Url { get; set; }
    }
}
