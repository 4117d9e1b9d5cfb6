using System.Runtime.Serialization;


namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Параметры запроса на отзыва сертификата.
    /// </summary>
    [DataContract]
    public class DSSRevRequest
    {
        /// <summary>
        /// Строка запроса, закодированная в Base64.
        /// </summary>
        [DataMember]
        public string Base64Request { get; set; }

        /// <summary>
        /// Временный идентификатор запроса, сгенерированный сервером СКЗИ.
        /// </summary>
        [DataMember]
        public string ID { get; set; }

        /// <summary>
        /// ID центра сертификации, через который обрабатывается запрос на аннулирование сертификата.
        /// </summary>
        [DataMember]
        public int CertificateAuthorityID { get; set; }

        /// <summary>
        /// Состояние запроса
        /// </summary>
        [DataMember]
        public DSSRequestStatusEnum Status { get; set; }

        /// <summary>
        /// Информация об аннулировании сертификата.
        /// </summary>
        [DataMember]
        public RevocationInfo RevInfo { get; set; }

    }
}
