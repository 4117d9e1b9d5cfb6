using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Notification
{
    /// <summary>
    /// Audit message for a deleted certificate. It can be built from the full model or from the id
    /// alone.
    /// </summary>
    public class CertificateDeletedMessage : CertificateMessageBase
    {
        /// <summary>
        /// Создает экземпляр сообщения для удаления сертификата
        /// </summary>
        /// <param name="identity">Пользователь, от имени которого было произведено удаление сертификата</param>
        /// <param name="certificate">Сертификат, который был удален</param>
        public CertificateDeletedMessage(Certificate certificate, ClaimsIdentity identity) : base(certificate, 
            EventTypeEnum.CertificateDeletedFromSignatureServer, identity)
        {
        }

        /// <summary>
        /// Создает экземпляр сообщения для удаления сертификата
        /// </summary>
        /// <param name="id">Id удаленного сертификата</param>
        /// <param name="identity">Пользователь, от имени которого было произведено удаление</param>
        public CertificateDeletedMessage(int id, ClaimsIdentity identity) : base(id,
            EventTypeEnum.CertificateDeletedFromSignatureServer, identity)
        {
        }
    }
}
