/*
 * Builds a notification for a successful certificate status change. CertificateMessageBase is
 * first created with the interim DocumentStatusChange type. InitializeEventType then overwrites
 * Type with the OnExpire, OnRevoke or OnHold change-status event, and InitializeFromStatus adds
 * parameters taken from the status's RevocationInfo. An Expired status gets no extra parameters.
 */
using System;
using System.Globalization;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Notification
{
    public class CertificateChangeStatusMessage : CertificateMessageBase
    {
        /// <summary>
        /// Создает экземпляр сообщения для успешного изменения статуса сертификата
        /// </summary>
        /// <param name="certificate">Модель сертификата, статус которого был изменен</param>
        /// <param name="status">Тип результата выполнения операции</param>
        /// <param name="identity">Инициатор изменения статуса</param>
        public CertificateChangeStatusMessage(Certificate certificate, CertificateStatus status,
            ClaimsIdentity identity)
            :
            base(certificate, EventTypeEnum.DocumentStatusChange, identity)
        {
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
                    Type = EventTypeEnum.CertificateOnExpireChangeStatus;
                    break;
                case DSSCertificateStatusEnum.Revoked:
                    Type = EventTypeEnum.CertificateOnRevokeChangeStatus;
                    break;
                case DSSCertificateStatusEnum.Hold:
                    Type = EventTypeEnum.CertificateOnHoldChangeStatus;
                    break;
                default:
                    // Any status other than Expired, Revoked or Hold ends construction with
                    // ArgumentOutOfRangeException, so no instance keeps the DocumentStatusChange
                    // type given to the base.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void InitializeFromStatus(CertificateStatus status)
        {
            if (status.Value == DSSCertificateStatusEnum.Revoked)
            {
                Set("RevocationReason", (status.RevocationInfo?.RevocationReason).GetValueOrDefault());
            }

            // Hold parameters are added only when RevocationInfo exists, so a Hold status without
            // it produces neither RevocationReason nor HoldTime. HoldTime is formatted with the
            // invariant culture so the text does not vary with the server's locale.
            if (status.Value == DSSCertificateStatusEnum.Hold && status.RevocationInfo != null)
            {
                Set("RevocationReason", status.RevocationInfo.RevocationReason);
                Set("HoldTime", status.RevocationInfo.UnholdDate.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
