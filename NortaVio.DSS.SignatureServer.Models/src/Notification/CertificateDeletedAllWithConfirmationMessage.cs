using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;

namespace NortaVio.DSS.SignatureServer.Notification
{
    /// <summary>
    /// Audit message for deleting all certificates once confirmed. With no certificate in it, the
    /// transaction id is stored as a message parameter.
    /// </summary>
    public class CertificateDeletedAllWithConfirmationMessage : ServiceMessageBase
    {
        /// <summary>
        /// Создает экземпляр сообщения для удаления всех сертификатов на сервере
        /// </summary>
        /// <param name="transactionId">Id транзакции подтверждения</param>
        /// <param name="identity">Пользователь, от имени которого было произведено удаление сертификатов</param>
        public CertificateDeletedAllWithConfirmationMessage(string transactionId,
            ClaimsIdentity identity) : base(EventTypeEnum.CertificateDeleteAllFromSignatureServerForConfirmation,
            identity)
        {
            // TransactionTokenId is the same parameter name used by the other confirmation
            // messages.
            SetParameter("TransactionTokenId", transactionId);
        }
    }
}
