using System;
using System.Runtime.Serialization;


namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Параметры запроса на выдачу сертификата.
    /// </summary>
    [DataContract]
    public class DSSCertRequest
    {
        /// <summary>
        /// Строка запроса, закодированная в Base64.
        /// </summary>
        [DataMember]
        public string Base64Request { get; set; }

        /// <summary>
        /// ID центра сертификации, через который выдается сертификат.
        /// </summary>
        [DataMember]
        public int CertificateAuthorityID { get; set; }

        /// <summary>
        /// Имя центра сертификации, через который выдается сертификат.
        /// </summary>
        [DataMember]
        public string CADisplayName { get; set; }

        /// <summary>
        /// Различающее имя (Distinguished name) владельца сертификата, полученное из строки запроса.
        /// </summary>
        [DataMember]
        public string DistName { get; set; }

        /// <summary>
        /// Имя субъекта (Subject), который запрашивает сертификат (может не соответствовать индентификатору пользователя в системе СКЗИ)
        /// </summary>
        [DataMember]
        public string Subject { get; set; }

        /// <summary>
        /// Состояние запроса
        /// </summary>
        [DataMember]
        public DSSRequestStatusEnum Status { get; set; }

        /// <summary>
        /// Идентификатор запроса
        /// </summary>
        [DataMember]
        public int ID { get; set; }

        /// <summary>
        /// Идентификатор запроса в ЦС.
        /// </summary>
        [DataMember]
        public string CARequestID { get; set; }

        /// <summary>
        /// Идентификатор выпущенного сертификата
        /// </summary>
        [DataMember]
        public int CertificateID { get; set; }

        /// <summary>
        /// Тип запроса (сертификат уполномоченного лица, OCSP, CDP (для ГУЦ))
        /// </summary>
        [DataMember]
        public CARequestTypeEnum RequestType { get; set; }

        /// <summary>
        /// Гуид группы запроса.
        /// </summary>
        [DataMember]
        public Guid? GroupID { get; set; }

    }
}
