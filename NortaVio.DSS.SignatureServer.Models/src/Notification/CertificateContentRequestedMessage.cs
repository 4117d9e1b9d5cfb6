using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Notification
{
    /// <summary>
    /// Audit message raised when a certificate's content is requested. It adds nothing to the base
    /// message beyond the event type.
    /// </summary>
    public class CertificateContentRequestedMessage : CertificateMessageBase
    {
        /// <summary>
        /// Создает экземпляр сообщения для запроса содержимого сертификата
        /// </summary>
        /// <param name="certificate">Сертификат, содержимое которого было запрошено</param>
        /// <param name="identity">Пользователь, от имени которого был произведен запрос</param>
        public CertificateContentRequestedMessage(Certificate certificate, ClaimsIdentity identity)
            : base(certificate, EventTypeEnum.CertificatesContentRequested, identity)
        {
        }
    }
}
