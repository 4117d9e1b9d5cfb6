/*
 * Builds the common fields of a mobile event notification from the caller's claims identity and,
 * optionally, from a certificate, writing each one as a named string through Set. The constructor
 * reads identity, delegation, role, realm, contact, group, client and MyDss claims. Most missing
 * values are replaced with an empty string or placeholder text, so most keys are always present.
 * AccessTokenID and the MyDss keys are written only when their condition holds. Derived messages
 * call InitializeFromBase64String to add certificate fields such as thumbprint, names and
 * validity.
 */
using System;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;

namespace NortaVio.DSS.SignatureServer.Notification.Mobile
{
    using Common.Notification.Enums;
    using Common.Utils.Extensions;
    using Common.Notification.Notify.Messages;

    public class MobileEventsMessageBase : DSSMessage
    {
        public MobileEventsMessageBase(ClaimsIdentity identity, EventTypeEnum eventType)
            : base(eventType)
        {
            // A null claim value becomes an empty string here; the role, phone, email, group and
            // client id keys instead fall back to other text when the value is null or empty.
            Set("GlobalUid", identity.GetClaimValue(ClaimTypes.NameIdentifier) ?? String.Empty);
            Set("DelegatedGlobalUid", identity.GetClaimValue("http://dss.nortavio.ru/identity/claims/delegatedglobaluid") ?? String.Empty);

            var callerUserId = identity.GetClaimValue("http://dss.nortavio.ru/identity/claims/userid");
            Set("UserID", callerUserId ?? String.Empty);
            var delegatedUserId = identity.GetClaimValue("http://dss.nortavio.ru/identity/claims/delegateuserid");
            // When there is no delegate user id claim, the caller's own id is used, so a call that
            // is not delegated reports the caller in both fields.
            Set("DelegatedUserID", string.IsNullOrEmpty(delegatedUserId) ? callerUserId : delegatedUserId);

            Set("Login", identity.Name);
            var delegatedUserLogin = identity.GetClaimValue("http://dss.nortavio.ru/identity/claims/delegateusername");
            // This choice tests the delegate user id claim, not the login claim: with no delegate
            // id the caller's name is used, and otherwise the delegate login claim value is taken
            // as it is.
            Set("DelegateUserLogin", string.IsNullOrEmpty(delegatedUserId) ? identity.Name : delegatedUserLogin);

            var callerRole = identity.GetClaimValue(ClaimTypes.Role);
            // A missing or empty role claim is reported as Users.
            Set("Role", !string.IsNullOrEmpty(callerRole) ? callerRole : "Users");

            Set("Realm", identity.GetClaimValue("http://dss.nortavio.ru/identity/claims/issuer") ?? String.Empty);

            var mobilePhone = identity.GetClaimValue(ClaimTypes.MobilePhone);
            Set("Phone", !string.IsNullOrEmpty(mobilePhone) ? mobilePhone : "Не задано");

            var mobileEmail = identity.GetClaimValue(ClaimTypes.Email);
            Set("Email", !string.IsNullOrEmpty(mobileEmail) ? mobileEmail : "Не задано");

            var accessTokenId = identity.GetTokenId();
            // AccessTokenID is written only when a non-empty token id exists, so consumers must
            // allow for the key being absent.
            if (!string.IsNullOrEmpty(accessTokenId))
            {
                Set("AccessTokenID", accessTokenId);
            }

            var userGroup = identity.GetClaimValue("http://dss.nortavio.ru/identity/claims/group");
            Set("DssGroup", !string.IsNullOrEmpty(userGroup) ? userGroup : "Не задано");

            var clientId = identity.GetClaimValue("client_id");
            Set("ClientId", !string.IsNullOrEmpty(clientId) ? clientId : "Не задано");

            // Both MyDss keys are written only when this system id claim is non-empty.
            var myDssSystemID = identity.GetClaimValue("http://dss.nortavio.ru/identity/claims/mydss/systemid");
            if (!string.IsNullOrEmpty(myDssSystemID)) { Set("MyDssSystemID", myDssSystemID); }

            var myDssKeyID = identity.GetClaimValue("http://dss.nortavio.ru/identity/claims/mydss/keyid");
            if (!string.IsNullOrEmpty(myDssSystemID)) { Set("MyDssKid", myDssKeyID); }
        }
        /// <summary>
        /// Convert.FromBase64String throws FormatException on invalid Base64, and the
        /// X509Certificate2 constructor throws on bytes it cannot read as a certificate, so a bad
        /// string fails before any certificate key is set.
        /// </summary>
        protected void InitializeFromBase64String(string certificate)
        {
            var cert = new X509Certificate2(Convert.FromBase64String(certificate));
            InitializeFromCertificate(cert);
        }
        /// <summary>
        /// Copies the thumbprint, serial number, issuer, subject and common name into message keys;
        /// GetNameInfo with SimpleName and false reads the subject's name, not the issuer's.
        /// </summary>
        private void InitializeFromCertificate(X509Certificate2 certificate)
        {
            Set("Thumbprint", certificate.Thumbprint);
            Set("CertSerialNumber", certificate.SerialNumber);
            Set("CertIssuerName", certificate.Issuer);
            Set("CertSubjectName", certificate.Subject);
            Set("CertCommonName", certificate.GetNameInfo(X509NameType.SimpleName, false));
            // The "u" format gives a sortable time like 2024-01-31 12:00:00Z, after conversion
            // to UTC.
            Set("NotBefore", certificate.NotBefore.ToUniversalTime().ToString("u"));
            Set("NotAfter", certificate.NotAfter.ToUniversalTime().ToString("u"));
        }
    }
}
