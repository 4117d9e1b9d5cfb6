/*
 * Builds the mobile notification that an archived key was generated. It records the certificate
 * ID, friendly name, CA ID and effective addressee, then loads the certificate itself from Base64.
 */
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Notification.Mobile
{
    public class CertificateKeyArchivedMessage : MobileEventsMessageBase
    {
        public CertificateKeyArchivedMessage(ClaimsIdentity identity, Certificate certificate) 
            : base(identity, EventTypeEnum.ARCHIVED_KEY_GENERATED)
        {
            Set(SessionParameter.CertificateID.ToString(), certificate.ID);
            Set(SessionParameter.CertFriendlyName.ToString(), certificate.FriendlyName);
            Set(SessionParameter.CAId.ToString(), certificate.CertificateAuthorityID);
            // The addressee is taken from the identity through GetEffectiveAddresseeId, not from
            // the certificate.
            AddresseeId = identity.GetEffectiveAddresseeId();
            Set(SessionParameter.AdresseeId.ToString(), AddresseeId);
            InitializeFromBase64String(certificate.Base64Certificate);
        }
    }
}
