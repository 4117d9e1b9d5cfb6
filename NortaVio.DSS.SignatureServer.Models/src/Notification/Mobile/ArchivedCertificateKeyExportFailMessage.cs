/*
 * Builds the mobile notification for a failed export of an archived certificate key. It records
 * the exception text, the certificate's ID, friendly name and CA ID, and the effective addressee
 * from the identity, then loads the certificate from its Base64 form.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Notification.Mobile
{
    public class ArchivedCertificateKeyExportFailMessage : MobileEventsMessageBase
    {
        public ArchivedCertificateKeyExportFailMessage(ClaimsIdentity identity, Certificate certificate, Exception exc) : 
            base(identity, EventTypeEnum.ERR_ON_ARCHIVED_KEY_EXPORT)
        {
            // The error text goes straight into Parameters under its own key rather than through
            // Set, and a null exc throws here before any certificate data is recorded.
            Parameters.Add("MyDssErrorMsg", exc.Message);
            Set(SessionParameter.CertificateID.ToString(), certificate.ID);
            Set(SessionParameter.CertFriendlyName.ToString(), certificate.FriendlyName);
            Set(SessionParameter.CAId.ToString(), certificate.CertificateAuthorityID);
            AddresseeId = identity.GetEffectiveAddresseeId();
            Set(SessionParameter.AdresseeId.ToString(), AddresseeId);
            InitializeFromBase64String(certificate.Base64Certificate);
        }
    }
}
