/*
 * Builds the mobile notification for a failed archived key generation. It follows the same steps
 * as the success message, but uses the error event type and adds the exception's message first.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Notification.Mobile
{
    public class CertificateKeyArchivedFailMessage : MobileEventsMessageBase
    {
        public CertificateKeyArchivedFailMessage(ClaimsIdentity identity, Certificate certificate, Exception exc) :
            base(identity, EventTypeEnum.ERR_ON_ARCHIVED_KEY_GENERATION)
        {
            // exc.Message is read directly, so a null exc throws before the certificate fields are
            // set.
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
