/*
 * Builds a notification asking for confirmation of a certificate status change. Here
 * CertificateMessageBase receives only the certificate, DocumentStatusChange and identity, and the
 * transaction id is stored afterwards through SetParameter under TransactionTokenId. The steps run
 * in this order: null check, event type, revocation parameters, then the transaction parameter. A
 * rejected status therefore throws before TransactionTokenId is set.
 */
using System;
using System.Globalization;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Notification
{
    public class CertificateChangeStatusWithConfirmationMessage : CertificateMessageBase
    {
        /// <summary>
        /// Создает экземпляр сообщения для изменения статуса сертификата
        /// </summary>
        /// <param name="certificate">Модель сертификата, статус которого был изменен</param>
        /// <param name="status">Тип результата выполнения операции</param>
        /// <param name="transactionId">Идентификатор транзакции</param>
        /// <param name="identity">Инициатор изменения статуса</param>
        public CertificateChangeStatusWithConfirmationMessage(Certificate certificate, CertificateStatus status,
            string transactionId, ClaimsIdentity identity)
            :
            base(certificate, EventTypeEnum.DocumentStatusChange, identity)
        {
            if (status == null)
            {
                throw new ArgumentNullException(nameof(status));
            }

            InitializeEventType(status);
            InitializeFromStatus(status);
            // The transaction id is stored as given, with no null or empty check in this
            // constructor.
            SetParameter("TransactionTokenId", transactionId);
        }

        private void InitializeEventType(CertificateStatus status)
        {
            // задать тип сообщения в зависимости от того, на какой статус меняется сертификат
            switch (status.Value)
            {
                case DSSCertificateStatusEnum.Expired:
                    Type = EventTypeEnum.SertificateExpiredForConfirmation;
                    break;
                case DSSCertificateStatusEnum.Revoked:
                    Type = EventTypeEnum.SertificateRevokeForConfirmation;
                    break;
                case DSSCertificateStatusEnum.Hold:
                    Type = EventTypeEnum.SertificateHoldForConfirmation;
                    break;
                default:
                    // Each accepted status picks a ForConfirmation event type; anything else
                    // throws ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void InitializeFromStatus(CertificateStatus status)
        {
            if (status.Value == DSSCertificateStatusEnum.Revoked)
            {
                Set("RevocationReason", (status.RevocationInfo?.RevocationReason).GetValueOrDefault());
            }

            // Hold with RevocationInfo sets both RevocationReason and the invariant-culture
            // HoldTime text; Hold without it, like Expired, adds no revocation parameters.
            if (status.Value == DSSCertificateStatusEnum.Hold && status.RevocationInfo != null)
            {
                Set("RevocationReason", status.RevocationInfo.RevocationReason);
                Set("HoldTime", status.RevocationInfo.UnholdDate.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
