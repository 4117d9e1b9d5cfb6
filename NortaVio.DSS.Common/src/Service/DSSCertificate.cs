using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Сертификат
    /// </summary>
    [DataContract]
    public class DSSCertificate
    {
        /// <summary>
        /// Идентификатор сертификата
        /// </summary>
        [DataMember]
        public virtual int ID { get; set; }

        /// <summary>
        /// Полное имя субъекта сертификата в формате DN
        /// </summary>
        [DataMember]
        public virtual string DName { get; set; }

        /// <summary>
        /// Содержимое сертификата, закодированное в base64
        /// </summary>
        [DataMember]
        public virtual string CertificateBase64 { get; set; }

        /// <summary>
        /// Текущий статус сертификата
        /// </summary>
        [DataMember]
        public virtual CertificateStatus Status { get; set; }

        /// <summary>
        /// Является ли сертификат сертификатом по умолчанию (исходя из полей\свойств контейнера)
        /// </summary>
        [DataMember]
        public virtual bool IsDefault { get; set; }

        /// <summary>
        /// Идентификатор ЦС, в котором выпущен сертификат
        /// </summary>
        [DataMember]
        public virtual int CertificateAuthorityID { get; set; }

        /// <summary>
        /// Идентификатор группы запроса, в которую входит сертификат.
        /// </summary>
        [DataMember]
        public virtual Guid? CspID { get; set; }

        /// <summary>
        /// Список поддерживаемых сертификатом хэш-алгоритмов.
        /// </summary>
        [DataMember]
        public virtual List<string> HashAlgorithms { get; set; }

        /// <summary>
        /// Имя провайдера.
        /// </summary>
        [DataMember]
        public virtual string ProviderName { get; set; }

        /// <summary>
        /// Тип провайдера.
        /// </summary>
        [DataMember]
        public virtual UInt32 ProviderType { get; set; }

        /// <summary>
        /// Начало срока действия ключа ЭП.
        /// </summary>
        [DataMember]
        public virtual DateTime? PrivateKeyNotBefore { get; set; }

        /// <summary>
        /// Окончание срока действия ключа ЭП.
        /// </summary>
        [DataMember]
        public virtual DateTime? PrivateKeyNotAfter { get; set; }

        /// <summary>
        /// Whether the key behind this certificate is protected by a PIN.
        /// </summary>
        [DataMember]
        public virtual bool HasPin { get; set; }

        /// <summary>
        /// User-assigned display name of the certificate, settable through CertificateProperty.
        /// </summary>
        [DataMember]
        public virtual string FriendlyName { get; set; }

    }
}
