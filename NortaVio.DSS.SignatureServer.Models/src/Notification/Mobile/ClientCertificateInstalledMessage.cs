/*
 * Builds the callback-style notification that a client certificate was added on a device. It
 * records the certificate's ID, friendly name and CA ID, plus an optional request ID, then loads
 * the certificate from Base64.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Notification.Mobile
{
    public class ClientCertificateInstalledMessage : MobileEventsMessageCallbackBase
    {
        public ClientCertificateInstalledMessage(Certificate certificate, int certRequestId, ClaimsIdentity identity) : 
            base(identity, EventTypeEnum.CERT_ON_DEVICE_ADDED)
        {
            // A null certificate is rejected up front, because every later step reads from it.
            if (certificate == null) 
            {
                throw new ArgumentNullException(nameof(certificate));
            }

            Set(SessionParameter.CertificateID.ToString(), certificate.ID);
            Set(SessionParameter.CertFriendlyName.ToString(), certificate.FriendlyName);
            Set(SessionParameter.CAId.ToString(), certificate.CertificateAuthorityID);

            // Zero means there is no request ID, so the parameter is left out rather than stored
            // as 0.
            if (certRequestId != 0) 
            {
                Set(SessionParameter.RequestID.ToString(), certRequestId);
            }

            InitializeFromBase64String(certificate.Base64Certificate);
        }
    }
}
