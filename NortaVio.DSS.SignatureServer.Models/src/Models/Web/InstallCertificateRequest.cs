using System;

namespace NortaVio.DSS.SignatureServer.Models.Web
{
    /// <summary>
    /// Request to install a certificate; null optional fields take server defaults.
    /// </summary>
    public class InstallCertificateRequest
    {
        /// <summary>
        /// Сертификат
        /// </summary>
        public String Certificate { get; set; }

        /// <summary>
        /// Признак того, что ключ будет находиться на стороне сервера: 
        /// если true, то ключ обрабатывается только на стороне сервера, на клиенте используется только операция получения подписи; 
        /// если false — ключ на стороне клиента. 
        /// Опционален, значение по умолчанию true
        /// </summary>
        public bool? IsServerSideCertificate { get; set; }

        /// <summary>
        /// Идентификатор CSP-провайдера. Опционален, значение по умолчанию ProCSP
        /// </summary>
        public Guid? CspId { get; set; }

        /// <summary>
        /// Идентификатор пользователя – владельца ключевого контейнера. Требование на стороне
        /// сервиса – текущий пользователь DSS-сервера должен является администратором 
        /// Опционален, значение по умолчанию текущий пользователь 
        /// </summary>
        public String UserId { get; set; }

        /// <summary>
        /// Идентификатор будущей связи с запросом. Опционален, по умолчанию связь не создается
        /// </summary>
        public int? RequestId { get; set; }
    }
}
