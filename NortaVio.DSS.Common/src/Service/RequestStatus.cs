using System.Runtime.Serialization;


namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Состояние запроса 
    /// </summary>
    [DataContract]
    public class RequestStatus
    {
        /// <summary>
        /// Статус
        /// </summary>
        [DataMember]
        public DSSRequestStatusEnum Value { get; set; }

        /// <summary>
        /// Комментарий обработки запроса ЦС (например, если вернулась ошибка)
        /// </summary>
        [DataMember]
        public string Comment { get; set; }

        /// <summary>
        /// Временный или постоянный ID запроса.
        /// </summary>
        [DataMember]
        public string ID { get; set; }

        /// <summary>
        /// ID центра сертификации, в котором запрос был проверен
        /// </summary>
        [DataMember]
        public int caID { get; set; }

        /// <summary>
        /// Тип запроса: регистрационный запрос на выдачу сертификата или на аннулирование.
        /// </summary>
        [DataMember]
        public CARequestTypeEnum Type { get; set; }
    }
}
