using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;

namespace NortaVio.DSS.SignatureServer.Notification
{
    /// <summary>
    /// Audit message for deleting every certificate on the server. It carries no certificate data,
    /// only the event type and the initiator.
    /// </summary>
    public class CertificateDeletedAllMessage : ServiceMessageBase
    {
        /// <summary>
        /// Создает экземпляр сообщения для удаления всех сертификатов на сервере
        /// </summary>
        /// <param name="identity">Пользователь, от имени которого было произведено удаление сертификатов</param>
        public CertificateDeletedAllMessage(ClaimsIdentity identity) : base(
            EventTypeEnum.CertificateDeleteAllFromSignatureServer, identity)
        {
        }
    }
}
