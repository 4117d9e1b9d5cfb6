using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.SignatureServer.Models;
using System.Security.Claims;

namespace NortaVio.DSS.SignatureServer.Notification {
    /// <summary>
    /// Audit message for a newly created certificate. It adds no fields; everything comes from the
    /// base message and the event type.
    /// </summary>
    public class CertificateCreatedMessage: CertificateMessageBase {
        /// <summary>
        /// Создает экземпляр сообщения для успешного создания сертификата 
        /// </summary>
        /// <param name="certificate">Сертификат, для которого был создан запрос</param>
        /// <param name="identity">Пользователь, от имени которого был произведен запрос к центру сертификации</param>
        public CertificateCreatedMessage(Certificate certificate, ClaimsIdentity identity)
            : base(certificate, EventTypeEnum.CertificateCreated, identity)
        {
        }

    }
}
