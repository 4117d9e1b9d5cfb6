/*
 * Builds a notification for a failed status change that went through confirmation. Unlike the
 * variant without confirmation, the transaction id goes to the CertificateMessageBase overload
 * that accepts it, together with the certificate and identity. InitializeEventType then swaps the
 * interim DocumentStatusChange type for the ForConfirmation failure event, and
 * InitializeFromStatus attaches revocation details.
 */
using System;
using System.Globalization;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Notification
{
    public class CertificateChangeStatusWithConfirmationFailMessage : CertificateMessageBase
    {
        /// <summary>
        /// Создает экземпляр сообщения для ошибки смены статуса сертификата
        /// </summary>
        /// <param name="certificate">Модель сертификата, статус которого был изменен</param>
        /// <param name="status">Тип результата выполнения операции</param>
        /// <param name="transactionId">Идентификатор транзакции</param>
        /// <param name="identity">Пользователь, выполнивший операцию</param>
        public CertificateChangeStatusWithConfirmationFailMessage(Certificate certificate, CertificateStatus status,
            string transactionId, ClaimsIdentity identity)
            :
            base(certificate, EventTypeEnum.DocumentStatusChange, transactionId, identity)
        {
            // A null status throws here, after the base has already been built from certificate,
            // transactionId and identity.
            if (status == null)
            {
                throw new ArgumentNullException(nameof(status));
            }

            InitializeEventType(status);
            InitializeFromStatus(status);
        }

        /// <summary>
        /// Expired, Revoked and Hold each map to a distinct ForConfirmation failure event; any
        /// other value throws ArgumentOutOfRangeException, so no object is produced.
        /// </summary>
        private void InitializeEventType(CertificateStatus status)
        {
            // задать тип сообщения в зависимости от того, на какой статус меняется сертификат
            switch (status.Value)
            {
                case DSSCertificateStatusEnum.Expired:
                    Type = EventTypeEnum.SertificateExpiredForConfirmationNotificationFailed;
                    break;
                case DSSCertificateStatusEnum.Revoked:
                    Type = EventTypeEnum.SertificateRevokeForConfirmationNotificationFailed;
                    break;
                case DSSCertificateStatusEnum.Hold:
                    Type = EventTypeEnum.SertificateHoldForConfirmationNotificationFailed;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void InitializeFromStatus(CertificateStatus status)
        {
            // For Revoked, a missing RevocationInfo still yields a RevocationReason entry holding
            // the reason type's default value; for Hold, nothing is added without RevocationInfo.
            // For example, Hold with RevocationInfo sets RevocationReason and HoldTime, while
            // Revoked sets only RevocationReason.
            if (status.Value == DSSCertificateStatusEnum.Revoked)
            {
                Set("RevocationReason", (status.RevocationInfo?.RevocationReason).GetValueOrDefault());
            }

            if (status.Value == DSSCertificateStatusEnum.Hold && status.RevocationInfo != null)
            {
                Set("RevocationReason", status.RevocationInfo.RevocationReason);
                Set("HoldTime", status.RevocationInfo.UnholdDate.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
