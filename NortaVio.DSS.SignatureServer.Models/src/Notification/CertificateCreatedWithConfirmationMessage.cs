using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Notification
{
    /// <summary>
    /// Audit message for a created certificate waiting for confirmation. The transaction id is
    /// handed to the base constructor rather than set as a parameter here.
    /// </summary>
    public class CertificateCreatedWithConfirmationMessage : CertificateMessageBase
    {
        /// <summary>
        /// Создает экземпляр сообщения для успешного создания сертификата
        /// </summary>
        /// <param name="certificate">Сертификат, для которого был создан запрос</param>
        /// <param name="transactionId">Идентификатор транзакции</param>
        /// <param name="identity">Пользователь, от имени которого был произведен запрос к центру сертификации</param>
        public CertificateCreatedWithConfirmationMessage(Certificate certificate, String transactionId, ClaimsIdentity identity)
            : base(certificate, EventTypeEnum.CertificateCreatedForConfirmation, transactionId, identity)
        {
        }
    }
}
