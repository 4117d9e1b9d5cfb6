/*
 * Builds a notification about a failed certificate status change to Expired, Revoked or Hold. The
 * constructor hands the certificate and identity to CertificateMessageBase with
 * DocumentStatusChange. InitializeEventType then replaces that type with the failure event for the
 * target status, and InitializeFromStatus adds revocation details. InitializeEventType runs first,
 * so an unsupported status is rejected before any parameter is set.
 */
using System;
using System.Globalization;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Notification
{
    public class CertificateChangeStatusFailMessage : CertificateMessageBase
    {
        /// <summary>
        /// Создает экземпляр сообщения для ошибки изменения статуса сертификата
        /// </summary>
        /// <param name="certificate">Модель сертификата, статус которого был изменен</param>
        /// <param name="status">Тип результата выполнения операции</param>
        /// <param name="identity">Пользователь, выполнивший операцию</param>
        public CertificateChangeStatusFailMessage(Certificate certificate, CertificateStatus status,
            ClaimsIdentity identity)
            :
            base(certificate, EventTypeEnum.DocumentStatusChange, identity)
        {
            // This check runs only after the base constructor has already received certificate and
            // identity; a null status throws ArgumentNullException before any type or parameter is
            // set.
            if (status == null)
            {
                throw new ArgumentNullException(nameof(status));
            }

            InitializeEventType(status);
            InitializeFromStatus(status);
        }

        private void InitializeEventType(CertificateStatus status)
        {
            // задать тип сообщения в зависимости от того, на какой статус меняется сертификат
            switch (status.Value)
            {
                case DSSCertificateStatusEnum.Expired:
                    Type = EventTypeEnum.SertificateExpiredNotificationFailed;
                    break;
                case DSSCertificateStatusEnum.Revoked:
                    Type = EventTypeEnum.SertificateRevokeNotificationFailed;
                    break;
                case DSSCertificateStatusEnum.Hold:
                    Type = EventTypeEnum.SertificateHoldNotificationFailed;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void InitializeFromStatus(CertificateStatus status)
        {
            if (status.Value == DSSCertificateStatusEnum.Revoked)
            {
                // With no RevocationInfo, the default value of the reason type is stored instead,
                // so RevocationReason is set for every Revoked status.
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
