/*
 * Declares data contract enums and small types shared by the signing service, analytics, plugins
 * and MyDss code, spread across several namespaces in one file. Serializers and callers only read
 * the member names and numbers; no logic runs here. VerificationResultRest holds two dictionaries
 * keyed by enum values, and IEncryptService is a service contract with no operations of its own.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Операции сервиса подписи.
    /// </summary>
    [DataContract]
    public enum DSSActions
    {
        /// <summary>
        /// These members have no explicit values, so each one is numbered by its position from 0.
        /// Reordering or inserting an action changes the integer that any stored or transmitted
        /// value refers to for every later action.
        /// </summary>
        [EnumMember] Issue,
        [EnumMember] SignDocument,
        [EnumMember] SignDocuments,
        [EnumMember] DecryptDocument,
        [EnumMember] CreateRequest,
        [EnumMember] DeleteCertificate,
        [EnumMember] RenewCertificate,
        [EnumMember] RevokeCertificate,
        [EnumMember] HoldCertificate,
        [EnumMember] UnholdCertificate,
        [EnumMember] ChangePin,
        [EnumMember] PrivateKeyAccess,
        [EnumMember] AddData,
        [EnumMember] VerifyData,
        [EnumMember] VerifyDocument,
        [EnumMember] Create,
        [EnumMember] EnableCertificates,
        [EnumMember] DisableCertificates,
        [EnumMember] RevokeCertificates,
        [EnumMember] Sign,
        [EnumMember] RootCertificationGeneration,
    }

    [DataContract]
    public enum DSSRequestStatusEnum
    {
        [EnumMember] New,
        [EnumMember] Confirmed,
        [EnumMember] Delete,
    }

    [DataContract]
    public enum CARequestTypeEnum
    {
        [EnumMember] ctRegistration,
        [EnumMember] ctRevocation,
    }

    /// <summary>
    /// Причины отзыва (значения CRL_REASON_* из wincrypt.h).
    /// </summary>
    [DataContract]
    public enum CertRevokeReasonEnum
    {
        /// <summary>
        /// The values are set explicitly and are not consecutive. Casting an integer between them,
        /// such as 3, gives a value with no named member.
        /// </summary>
        [EnumMember] CRL_REASON_UNSPECIFIED = 0,
        [EnumMember] CRL_REASON_CERTIFICATE_HOLD = 6,
        [EnumMember] CRL_REASON_REMOVE_FROM_CRL = 8,
    }

    /// <summary>
    /// Изменяемое свойство сертификата; имена с префиксом cp - те же значения.
    /// </summary>
    [DataContract]
    public enum CertificatePropertyType
    {
        [EnumMember] Status = 0,
        [EnumMember] Pin = 1,
        [EnumMember] IsDefault = 2,
        [EnumMember] FriendlyName = 3,
        /// <summary>
        /// The aliases reuse the numbers above, so Pin == cpPin is true and a switch cannot have a
        /// case label for both. The aliases carry no EnumMember attribute.
        /// </summary>
        cpStatus = Status,
        cpPin = Pin,
        cpDefault = IsDefault,
        cpFriendlyName = FriendlyName,
    }

    /// <summary>
    /// Статус сертификата; имена в верхнем регистре - те же значения.
    /// </summary>
    [DataContract]
    public enum DSSCertificateStatusEnum
    {
        [EnumMember] Active = 0,
        [EnumMember] Hold = 1,
        [EnumMember] Revoked = 2,
        [EnumMember] Expired = 3,
        /// <summary>
        /// Expired has no upper-case alias. ACTIVE, HOLD and REVOKED equal 0, 1 and 2, so
        /// Enum.ToString on these values may return either spelling, because the name picked for a
        /// duplicate value is not defined.
        /// </summary>
        ACTIVE = Active,
        HOLD = Hold,
        REVOKED = Revoked,
    }

    [DataContract]
    public enum DSSCertificateFormatEnum
    {
        [EnumMember] Der,
        [EnumMember] Base64,
    }

    [DataContract]
    public enum DSSCAType
    {
        [EnumMember] Unknown,
    }

    [DataContract]
    public enum CertificateType
    {
        [EnumMember] Unknown,
    }

    [DataContract]
    public enum VerifyParams
    {
        [EnumMember] VerifyAll,
    }

    /// <summary>
    /// Результат проверки подписи, как его возвращает REST API.
    /// </summary>
    public class VerificationResultRest
    {
        public byte[] SignerCertificate { get; set; }
        public string Message { get; set; }
        public bool Result { get; set; }
        /// <summary>
        /// Both dictionaries are keyed by enum values, so each parameter maps to at most one
        /// string. Either dictionary stays null unless a caller assigns it.
        /// </summary>
        public System.Collections.Generic.Dictionary<WebService.CertificateInfoParams, string> SignerCertificateInfo { get; set; }
        public System.Collections.Generic.Dictionary<SignatureInfoParams, string> SignatureInfo { get; set; }
    }

    /// <summary>
    /// Операции шифрования, которые наследует ISignService.
    /// </summary>
    [System.ServiceModel.ServiceContract(Namespace = "http://dss.signing.example/services/2014/06/")]
    public interface IEncryptService
    {
    }
}

namespace NortaVio.DSS.Common.WebService
{
    [DataContract]
    public enum CertificateInfoParams
    {
        [EnumMember] SubjectName,
    }
}

namespace NortaVio.DSS.Common.Plugins
{
    /// <summary>
    /// Плагин ДСС: получает свои параметры при загрузке.
    /// </summary>
    public interface IDSSPlugin
    {
        void Initialize(System.Collections.Generic.IDictionary<string, string> parameters);
    }

    public enum OutputFormat
    {
        Pdf,
    }
}

namespace NortaVio.DSS.Common.AnalyticsService
{
    [DataContract]
    public enum DocumentFormatEnum
    {
        [EnumMember] Pdf,
    }

    [DataContract]
    public enum DssAuditColumn
    {
        [EnumMember] EventCode,
    }

    [DataContract]
    public enum FilterOperation
    {
        [EnumMember] Equal,
    }
}

namespace NortaVio.DSS.Common.AnalyticsService.Reports
{
    [DataContract]
    public class ReportParameter
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}

namespace NortaVio.DSS.Common.MyDss
{
    public class MyDssOperationInfo
    {
    }
}
