/*
 * Notification messages about signing, encryption, decryption and signature enhancement of
 * documents. Signing messages go through SignDocumentMessageBase, which adds the certificate's
 * fields through CertificateMessageBase and then copies the short signature parameters. Decryption
 * success messages take either a certificate or only its ID. Fail, encryption and enhancement
 * messages derive straight from ServiceMessageBase and carry no certificate. A hash, where one is
 * passed, is stored as Base64, and a null hash becomes an empty string. NotificationParams holds
 * the string keys that every message class in these files uses.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Notification
{
    /// <summary>
    /// The base constructors run first and record the certificate fields and the filtered signature
    /// parameters. Only then are the document info, signature type and hash set.
    /// </summary>
    public class DocumentSignSuccessMessage : SignDocumentMessageBase
    {
        public DocumentSignSuccessMessage(string documentInfo, string signatureType, byte[] documentHash, IDictionary<SignatureParams, string> sigParams,
                                          Certificate certificate, ClaimsIdentity identity)
                : base(sigParams, certificate, EventTypeEnum.DocumentSigned, identity)
        {
            Set(NotificationParams.DocumentInfo, documentInfo);
            // A null certificate never reaches this line, because CertificateMessageBase has
            // already thrown ArgumentNullException.
            Set(NotificationParams.CertificateID, certificate.ID);
            Set(NotificationParams.SignatureType, signatureType);

            string documentHashValue = string.Empty;

            // The DocumentHash parameter is always set: a three-byte hash {1, 2, 3} becomes
            // "AQID", and a null hash becomes the empty string.
            if (documentHash != null)
                documentHashValue = Convert.ToBase64String(documentHash);

            Set(NotificationParams.DocumentHash, documentHashValue);
        }
    }

    public class DocumentSignFailMessage : ServiceMessageBase
    {
        public DocumentSignFailMessage(string documentInfo, ClaimsIdentity identity)
                : base(EventTypeEnum.DocumentSignFail, identity)
        {
            Set(NotificationParams.DocumentInfo, documentInfo);
        }
    }

    /// <summary>
    /// Unlike the success message, it takes no certificate, only the hash and the transaction ID,
    /// so it derives from ServiceMessageBase.
    /// </summary>
    public class DocumentSignWithConfirmationFailMessage : ServiceMessageBase
    {
        public DocumentSignWithConfirmationFailMessage(string documentInfo, byte[] documentHash, string transactionId, ClaimsIdentity identity)
                : base(EventTypeEnum.DocumentSignWithConfirmationFail, identity)
        {
            Set(NotificationParams.DocumentInfo, documentInfo);

            string documentHashValue = string.Empty;

            if (documentHash != null)
                documentHashValue = Convert.ToBase64String(documentHash);

            Set(NotificationParams.DocumentHash, documentHashValue);
            Set(NotificationParams.TransactionId, transactionId);
        }
    }

    public class DocumentEncryptedMessage : ServiceMessageBase
    {
        public DocumentEncryptedMessage(string documentInfo, ClaimsIdentity identity)
                : base(EventTypeEnum.DocumentEncrypted, identity)
        {
            Set(NotificationParams.DocumentInfo, documentInfo);
        }
    }

    public class DocumentEncryptionFailMessage : ServiceMessageBase
    {
        public DocumentEncryptionFailMessage(string documentInfo, ClaimsIdentity identity)
                : base(EventTypeEnum.DocumentEncryptionFail, identity)
        {
            Set(NotificationParams.DocumentInfo, documentInfo);
        }
    }

    /// <summary>
    /// The int-ID constructor yields only CertificateID. The Certificate one also parses the X.509
    /// fields and needs a valid Base64Certificate.
    /// </summary>
    public class DocumentDecryptedMessage : CertificateMessageBase
    {
        public DocumentDecryptedMessage(string documentInfo, int certificateId, ClaimsIdentity identity)
                : base(certificateId, EventTypeEnum.DocumentDecrypted, identity)
        {
            Set(NotificationParams.DocumentInfo, documentInfo);
        }

        public DocumentDecryptedMessage(string documentInfo, Certificate certificate, ClaimsIdentity identity)
                : base(certificate, EventTypeEnum.DocumentDecrypted, identity)
        {
            Set(NotificationParams.DocumentInfo, documentInfo);
        }
    }

    public class DocumentDecryptedWithConfirmationMessage : CertificateMessageBase
    {
        public DocumentDecryptedWithConfirmationMessage(string documentInfo, int certificateId, string transactionId, ClaimsIdentity identity)
                : base(certificateId, EventTypeEnum.DocumentDecryptedWithConfirmation, transactionId, identity)
        {
            Set(NotificationParams.DocumentInfo, documentInfo);
        }

        public DocumentDecryptedWithConfirmationMessage(string documentInfo, Certificate certificate, string transactionId,
                                                       ClaimsIdentity identity)
                : base(certificate, EventTypeEnum.DocumentDecryptedWithConfirmation, transactionId, identity)
        {
            Set(NotificationParams.DocumentInfo, documentInfo);
        }
    }

    public class DocumentDecryptionFailMessage : ServiceMessageBase
    {
        public DocumentDecryptionFailMessage(string documentInfo, ClaimsIdentity identity)
                : base(EventTypeEnum.DocumentDecryptionFail, identity)
        {
            Set(NotificationParams.DocumentInfo, documentInfo);
        }
    }

    public class DocumentDecryptionWithConfirmationFailMessage : ServiceMessageBase
    {
        public DocumentDecryptionWithConfirmationFailMessage(string documentInfo, string transactionId, ClaimsIdentity identity)
                : base(EventTypeEnum.DocumentDecryptionWithConfirmationFail, identity)
        {
            Set(NotificationParams.DocumentInfo, documentInfo);
            Set(NotificationParams.TransactionId, transactionId);
        }
    }

    /// <summary>
    /// Enhancement messages carry no parameters beyond the event type and identity.
    /// </summary>
    public class DocumentEnhanceSignatureMessage : ServiceMessageBase
    {
        public DocumentEnhanceSignatureMessage(ClaimsIdentity identity)
                : base(EventTypeEnum.DocumentEnhanceSignature, identity)
        {
        }
    }

    public class DocumentEnhanceSignatureFailMessage : ServiceMessageBase
    {
        public DocumentEnhanceSignatureFailMessage(ClaimsIdentity identity)
                : base(EventTypeEnum.DocumentEnhanceSignatureFail, identity)
        {
        }
    }

    /// <summary>
    /// Unlike DocumentSignSuccessMessage, this message leaves CertificateID to the base constructor
    /// and also records the transaction ID there.
    /// </summary>
    public class DocumentSignWithConfirmationMessage : SignDocumentMessageBase
    {
        public DocumentSignWithConfirmationMessage(string documentInfo, string signatureType, string dtbs, byte[] documentHash,
                                                   IDictionary<SignatureParams, string> sigParams, string transactionId,
                                                   Certificate certificate, ClaimsIdentity identity)
                : base(sigParams, certificate, EventTypeEnum.DocumentSignedWithConfirmation, transactionId, identity)
        {
            Set(NotificationParams.DocumentInfo, documentInfo);
            Set(NotificationParams.SignatureType, signatureType);

            string documentHashValue = string.Empty;

            if (documentHash != null)
                documentHashValue = Convert.ToBase64String(documentHash);

            Set(NotificationParams.DocumentHash, documentHashValue);

            // The DTBS text is stored only when it is non-empty, so a consumer may find no
            // FormattedDocumentInfo key at all, whereas DocumentHash is always present.
            if (!string.IsNullOrEmpty(dtbs))
            {
                Set(NotificationParams.DocumentInfoDTBS, dtbs);
            }
        }
    }

    /// <summary>
    /// Sits between CertificateMessageBase and the signing messages. Its two constructors differ
    /// only in whether a transaction ID is recorded before the parameters are copied.
    /// </summary>
    public class SignDocumentMessageBase : CertificateMessageBase
    {
        public SignDocumentMessageBase(IDictionary<SignatureParams, string> sigParams, Certificate certificate, EventTypeEnum eventType,
                                       ClaimsIdentity identity)
                : base(certificate, eventType, identity)
        {
            ProcesssParams(sigParams);
        }

        public SignDocumentMessageBase(IDictionary<SignatureParams, string> sigParams, Certificate certificate, EventTypeEnum eventType,
                                       string transactionId, ClaimsIdentity identity)
                : base(certificate, eventType, transactionId, identity)
        {
            ProcesssParams(sigParams);
        }

        /// <summary>
        /// Copies each signature parameter into the message under a prefixed name and skips any
        /// value of 64 characters or more.
        /// </summary>
        private void ProcesssParams(IDictionary<SignatureParams, string> sigParams)
        {
            // A null dictionary means that no parameters are added, not an error.
            if (sigParams == null)
                return;

            // Each value must be non-null, since its Length is read directly. A 63-character value
            // is kept, and a 64-character one is dropped.
            foreach (var param in sigParams)
            {
                // filter long parameters
                if (param.Value.Length < 64)
                {
                    // The enum key is formatted by name, so a key K is stored as
                    // "SignatureParams.K", which cannot clash with the fixed names in
                    // NotificationParams.
                    var parameterName = string.Format("SignatureParams.{0}", param.Key);
                    Set(parameterName, param.Value);
                }
            }
        }
    }

    /// <summary>
    /// Parameter keys shared by every message class in these files. Consumers see the string
    /// values, so changing one changes what they receive.
    /// </summary>
    public static class NotificationParams
    {
        public const string DocumentHash = "DocumentHash";
        public const string DocumentInfo = "DocumentInfo";
        /// <summary>
        /// The constant's name and its value differ here: the key actually stored is
        /// "FormattedDocumentInfo".
        /// </summary>
        public const string DocumentInfoDTBS = "FormattedDocumentInfo";
        public const string SignatureType = "SignatureType";

        public const string CertificateID = "CertificateID";
        public const string CertFriendlyName = "CertFriendlyName";
        public const string Thumbprint = "Thumbprint";
        public const string CertSerialNumber = "CertSerialNumber";
        public const string CertIssuerName = "CertIssuerName";
        public const string CertSubjectName = "CertSubjectName";
        public const string CertCommonName = "CertCommonName";
        public const string NotBefore = "NotBefore";
        public const string NotAfter = "NotAfter";

        public const string RequestSubject = "RequestSubject";
        /// <summary>
        /// Stored as "RequestID", with a capital ID, unlike the constant's name.
        /// </summary>
        public const string RequestId = "RequestID";
        public const string RequestStatus = "RequestStatus";

        /// <summary>
        /// Stored as "TransactionTokenId", and used for both transaction IDs and token IDs in these
        /// files.
        /// </summary>
        public const string TransactionId = "TransactionTokenId";
    }
}
