/*
 * Notification messages about certificate events, where each subclass fixes one EventTypeEnum
 * value and passes the caller's ClaimsIdentity to ServiceMessageBase. Those that take a
 * Certificate go through CertificateMessageBase, which records the record's ID, its friendly name
 * and optionally a transaction ID. It then parses Base64Certificate with X509Certificate2 and
 * records the thumbprint, serial number, issuer, subject, common name and validity dates. The
 * int-ID constructors record only the ID and the transaction ID, for callers that hold no
 * certificate record. Classes that derive straight from ServiceMessageBase carry only the event
 * type and identity.
 */
using System;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;

namespace NortaVio.DSS.SignatureServer.Notification
{
    /// <summary>
    /// Built from a full certificate, so the message gets the parsed X.509 fields as well as the
    /// ID.
    /// </summary>
    public class CertificateInstalledMessage : CertificateMessageBase
    {
        public CertificateInstalledMessage(Certificate certificate, ClaimsIdentity identity)
                : base(certificate, EventTypeEnum.CertificateInstalled, identity)
        {
        }
    }

    /// <summary>
    /// Derives from ServiceMessageBase, so it names no certificate at all, only the event and the
    /// identity.
    /// </summary>
    public class CertificatesRequestedMessage : ServiceMessageBase
    {
        public CertificatesRequestedMessage(ClaimsIdentity identity)
                : base(EventTypeEnum.CertificatesRequested, identity)
        {
        }
    }

    public class CertificateRequestedMessage : CertificateMessageBase
    {
        public CertificateRequestedMessage(Certificate certificate, ClaimsIdentity identity)
                : base(certificate, EventTypeEnum.CertificateRequested, identity)
        {
        }
    }

    public class CertificateSetDefaultMessage : CertificateMessageBase
    {
        public CertificateSetDefaultMessage(Certificate certificate, ClaimsIdentity identity)
                : base(certificate, EventTypeEnum.CertificateSetDefault, identity)
        {
        }
    }

    /// <summary>
    /// This failure carries no certificate ID, unlike CertificateResetDefaultFailMessage, which
    /// takes one.
    /// </summary>
    public class CertificateSetDefaultFailMessage : ServiceMessageBase
    {
        public CertificateSetDefaultFailMessage(ClaimsIdentity identity)
                : base(EventTypeEnum.CertificateSetDefaultFail, identity)
        {
        }
    }

    public class CertificateSetFriendlyNameMessage : CertificateMessageBase
    {
        public CertificateSetFriendlyNameMessage(Certificate certificate, ClaimsIdentity identity)
                : base(certificate, EventTypeEnum.CertificateSetFriendlyName, identity)
        {
        }
    }

    public class CertificateSetFriendlyNameFailMessage : ServiceMessageBase
    {
        public CertificateSetFriendlyNameFailMessage(ClaimsIdentity identity)
                : base(EventTypeEnum.CertificateSetFriendlyNameFail, identity)
        {
        }
    }

    /// <summary>
    /// This success message records no certificate, while the matching failure message records the
    /// certificate ID.
    /// </summary>
    public class CertificateResetDefaultMessage : ServiceMessageBase
    {
        public CertificateResetDefaultMessage(ClaimsIdentity identity)
                : base(EventTypeEnum.CertificateResetDefault, identity)
        {
        }
    }

    /// <summary>
    /// Goes through the protected int constructor, so only CertificateID is set and no X.509 field
    /// is parsed.
    /// </summary>
    public class CertificateResetDefaultFailMessage : CertificateMessageBase
    {
        public CertificateResetDefaultFailMessage(int certificateId, ClaimsIdentity identity)
                : base(certificateId, EventTypeEnum.CertificateResetDefaultFail, identity)
        {
        }
    }

    public class CertificatePinChangedMessage : CertificateMessageBase
    {
        public CertificatePinChangedMessage(Certificate certificate, ClaimsIdentity identity)
                : base(certificate, EventTypeEnum.CertificatePinChanged, identity)
        {
        }
    }

    /// <summary>
    /// Has two constructors: the Certificate one adds the parsed X.509 fields, and the int one is
    /// for a caller that holds only the ID.
    /// </summary>
    public class CertificatePinChangeFailMessage : CertificateMessageBase
    {
        public CertificatePinChangeFailMessage(Certificate certificate, ClaimsIdentity identity)
                : base(certificate, EventTypeEnum.CertificatePinChangeFail, identity)
        {
        }

        public CertificatePinChangeFailMessage(int certificateId, ClaimsIdentity identity)
                : base(certificateId, EventTypeEnum.CertificatePinChangeFail, identity)
        {
        }
    }

    /// <summary>
    /// Same pairing as the PIN failure message, with a transaction ID stored under the
    /// TransactionTokenId key in both forms.
    /// </summary>
    public class CertificateDeletedWithConfirmationMessage : CertificateMessageBase
    {
        public CertificateDeletedWithConfirmationMessage(Certificate certificate, string transactionId, ClaimsIdentity identity)
                : base(certificate, EventTypeEnum.CertificateDeletedWithConfirmation, transactionId, identity)
        {
        }

        public CertificateDeletedWithConfirmationMessage(int id, string transactionId, ClaimsIdentity identity)
                : base(id, EventTypeEnum.CertificateDeletedWithConfirmation, transactionId, identity)
        {
        }
    }

    public class CertificatePinChangedWithConfirmationMessage : CertificateMessageBase
    {
        public CertificatePinChangedWithConfirmationMessage(Certificate certificate, string transactionId, ClaimsIdentity identity)
                : base(certificate, EventTypeEnum.CertificatePinChangedWithConfirmation, transactionId, identity)
        {
        }
    }

    public class CertificatePinChangeWithConfirmationFailMessage : CertificateMessageBase
    {
        public CertificatePinChangeWithConfirmationFailMessage(Certificate certificate, string transactionId, ClaimsIdentity identity)
                : base(certificate, EventTypeEnum.CertificatePinChangeWithConfirmationFail, transactionId, identity)
        {
        }

        public CertificatePinChangeWithConfirmationFailMessage(int certificateId, string transactionId, ClaimsIdentity identity)
                : base(certificateId, EventTypeEnum.CertificatePinChangeWithConfirmationFail, transactionId, identity)
        {
        }
    }

    /// <summary>
    /// The public constructors need a non-null Certificate with a valid Base64Certificate. The
    /// protected ones take an int ID and are also used by DocumentDecryptedMessage and
    /// DocumentDecryptedWithConfirmationMessage.
    /// </summary>
    public class CertificateMessageBase : ServiceMessageBase
    {
        public CertificateMessageBase(Certificate certificate, EventTypeEnum eventType, ClaimsIdentity identity)
                : base(eventType, identity)
        {
            // The base constructor has already run with the event type and identity. This check
            // comes before any member of certificate is read, so a null fails with
            // ArgumentNullException rather than NullReferenceException.
            if (certificate == null)
                throw new ArgumentNullException("certificate");

            Set(NotificationParams.CertificateID, certificate.ID);
            Set(NotificationParams.CertFriendlyName, certificate.FriendlyName);

            // Parsing comes last, so the ID and friendly name are already set if it throws. The
            // exception still leaves the constructor, so no message object is produced.
            InitializeFromBase64String(certificate.Base64Certificate);
        }

        public CertificateMessageBase(Certificate certificate, EventTypeEnum eventType, string transactionId, ClaimsIdentity identity)
                : base(eventType, identity)
        {
            if (certificate == null)
                throw new ArgumentNullException("certificate");

            Set(NotificationParams.CertificateID, certificate.ID);
            Set(NotificationParams.CertFriendlyName, certificate.FriendlyName);
            Set(NotificationParams.TransactionId, transactionId);

            InitializeFromBase64String(certificate.Base64Certificate);
        }

        /// <summary>
        /// Records the ID only. No Certificate is read, so messages built this way have none of the
        /// thumbprint, name or date parameters.
        /// </summary>
        protected CertificateMessageBase(int certificateId, EventTypeEnum eventType, ClaimsIdentity identity) :
                base(eventType, identity)
        {
            Set(NotificationParams.CertificateID, certificateId);
        }

        protected CertificateMessageBase(int certificateId, EventTypeEnum eventType, string transactionId, ClaimsIdentity identity) :
                base(eventType, identity)
        {
            Set(NotificationParams.CertificateID, certificateId);
            Set(NotificationParams.TransactionId, transactionId);
        }

        private void InitializeFromBase64String(string certificate)
        {
            // Convert.FromBase64String throws FormatException on bad Base64 and
            // ArgumentNullException on null. X509Certificate2 throws CryptographicException if the
            // bytes are not a certificate.
            var x509Certificate = new X509Certificate2(Convert.FromBase64String(certificate));
            InitializeFromCertificate(x509Certificate);
        }

        /// <summary>
        /// Dates are written with the "u" format, a sortable universal pattern such as "2024-03-01
        /// 12:00:00Z", applied to the DateTime values X509Certificate2 returns after conversion to universal time.
        /// </summary>
        private void InitializeFromCertificate(X509Certificate2 certificate)
        {
            // Thumbprint and SerialNumber are the hexadecimal strings that X509Certificate2
            // returns.
            Set(NotificationParams.Thumbprint, certificate.Thumbprint);
            Set(NotificationParams.CertSerialNumber, certificate.SerialNumber);
            Set(NotificationParams.CertIssuerName, certificate.Issuer);
            Set(NotificationParams.CertSubjectName, certificate.Subject);
            // SimpleName gives the subject's common name and falls back to other name fields when
            // there is none; false selects the subject instead of the issuer.
            Set(NotificationParams.CertCommonName, certificate.GetNameInfo(X509NameType.SimpleName, false));
            Set(NotificationParams.NotBefore, certificate.NotBefore.ToUniversalTime().ToString("u"));
            Set(NotificationParams.NotAfter, certificate.NotAfter.ToUniversalTime().ToString("u"));
        }
    }
}
