/*
 * Builds the mobile success notification for an archived key export. It records the certificate's
 * ID, friendly name and CA ID, resolves the effective addressee from the identity, then loads the
 * certificate from its Base64 form.
 */
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Notification.Mobile
{
    public class ArchivedCertificateKeyExportMessage : MobileEventsMessageBase
    {
        public ArchivedCertificateKeyExportMessage(ClaimsIdentity identity, Certificate certificate) : base(identity, EventTypeEnum.ARCHIVED_KEY_EXPORTED)
        {
            Set(SessionParameter.CertificateID.ToString(), certificate.ID);
            Set(SessionParameter.CertFriendlyName.ToString(), certificate.FriendlyName);
            Set(SessionParameter.CAId.ToString(), certificate.CertificateAuthorityID);
            // AddresseeId is assigned before it is copied into the session parameters, so the
            // property and the parameter hold the same value.
            AddresseeId = identity.GetEffectiveAddresseeId();
            Set(SessionParameter.AdresseeId.ToString(), AddresseeId);
            InitializeFromBase64String(certificate.Base64Certificate);
        }
    }
}
