/*
 * Data contracts for a certificate property change and the status records it carries.
 * CertificateProperty pairs a type tag with an untyped Value, and each typed constructor sets both
 * together so they stay matched. The CertificateStatus factory methods build ready-made status
 * objects. Hold, revoke and unhold statuses get a nested RevocationInfo stamped with the current
 * local time, while the plain active status leaves RevocationInfo null. PinInfo carries the old
 * and new PIN for a PIN change.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Value is declared as object, so the KnownType attributes let the data contract serializer
    /// recognise CertificateStatus and PinInfo as its runtime types; bool and string values are
    /// primitives and need no entry.
    /// </summary>
    [DataContract]
    [KnownType(typeof(CertificateStatus))]
    [KnownType(typeof(PinInfo))]
    public class CertificateProperty
    {
        /// <summary>
        /// Leaves PropertyType at the enum's default value and Value null, so the caller must set
        /// both.
        /// </summary>
        public CertificateProperty()
        {
        }

        /// <summary>
        /// Each typed constructor sets the tag and the value together, so a reader can switch on
        /// PropertyType and cast Value to the matching type.
        /// </summary>
        public CertificateProperty(CertificateStatus status)
        {
            PropertyType = CertificatePropertyType.Status;
            Value = status;
        }

        public CertificateProperty(PinInfo pinInfo)
        {
            PropertyType = CertificatePropertyType.Pin;
            Value = pinInfo;
        }

        /// <summary>
        /// Overloads are picked by argument type: a bool comes here and a string goes to the
        /// FriendlyName constructor.
        /// </summary>
        public CertificateProperty(bool isDefault)
        {
            PropertyType = CertificatePropertyType.IsDefault;
            Value = isDefault;
        }

        public CertificateProperty(string friendlyname)
        {
            PropertyType = CertificatePropertyType.FriendlyName;
            Value = friendlyname;
        }

        /// <summary>
        /// Идентификатор типа свойства
        /// </summary>
        [DataMember(IsRequired = true)]
        public CertificatePropertyType PropertyType { get; set; }

        /// <summary>
        /// Значение свойства
        /// </summary>
        [DataMember]
        public object Value { get; set; }
    }

    /// <summary>
    /// Смена Pin-кода
    /// </summary>
    [DataContract]
    public class PinInfo
    {
        /// <summary>
        /// новый Pin-код
        /// </summary>
        [DataMember]
        public string NewPin { get; set; }

        /// <summary>
        /// старый Pin-код
        /// </summary>
        [DataMember]
        public string Pin { get; set; }
    }

    /// <summary>
    /// Статус сертификата.
    /// </summary>
    [DataContract]
    public class CertificateStatus
    {
        /// <summary>
        /// Статус сертификата
        /// </summary>
        [DataMember]
        public DSSCertificateStatusEnum Value { get; set; }

        /// <summary>
        /// информация об аннулировании.
        /// </summary>
        [DataMember]
        public RevocationInfo RevocationInfo { get; set; }

        /// <summary>
        /// Serialized with the status, but none of the factory methods below sets it, so it stays
        /// null unless the caller assigns it.
        /// </summary>
        [DataMember]
        public string PinCode { get; set; }

        /// <summary>
        /// Also left unset by every factory method, so it stays 0 unless assigned.
        /// </summary>
        [DataMember]
        public int ActiveCertId { get; set; }

        /// <summary>
        /// Устанавливает статус Активен.
        /// </summary>
        public static CertificateStatus GetActiveStatus()
        {
            // Active status with RevocationInfo left null, unlike GetUnHoldStatus, which also sets
            // ACTIVE but attaches revocation details.
            return new CertificateStatus()
            {
                Value = DSSCertificateStatusEnum.ACTIVE
            };
        }

        /// <summary>
        /// Устанавливает статус ПРИОСТАНОВЛЕН.
        /// </summary>
        /// <param name="unholdDate">Дата восстановления.</param>
        public static CertificateStatus GetHoldStatus(System.DateTime unholdDate, string comments = null)
        {
            // RevocationDate is stamped with local DateTime.Now at call time, not with unholdDate.
            // UnholdAction holds the unspecified reason formatted with "D", which gives its
            // numeric value as a decimal string rather than the member name.
            return new CertificateStatus()
            {
                Value = DSSCertificateStatusEnum.HOLD,
                RevocationInfo = new RevocationInfo()
                {
                    UnholdDate = unholdDate,
                    RevocationComments = comments,
                    RevocationDate = System.DateTime.Now,
                    RevocationReason = CertRevokeReasonEnum.CRL_REASON_CERTIFICATE_HOLD,
                    UnholdAction = CertRevokeReasonEnum.CRL_REASON_UNSPECIFIED.ToString("D")
                }
            };
        }

        /// <summary>
        /// Устанавливает статус АННУЛИРОВАН.
        /// </summary>
        /// <param name="reason">Код причины аннулирования.</param>
        public static CertificateStatus GetRevokeStatus(int reason = 0, string comments = null)
        {
            // reason is cast to the enum without a range check, so an int with no named member
            // passes through unchanged. UnholdDate and UnholdAction stay at their defaults.
            return new CertificateStatus()
            {
                Value = DSSCertificateStatusEnum.REVOKED,
                RevocationInfo = new RevocationInfo()
                {
                    RevocationComments = comments,
                    RevocationDate = System.DateTime.Now,
                    RevocationReason = (CertRevokeReasonEnum)reason
                }
            };
        }

        /// <summary>
        /// Устанавливает статус АКТИВЕН.
        /// </summary>
        public static CertificateStatus GetUnHoldStatus(string comments = null)
        {
            // Same ACTIVE value as GetActiveStatus, but it records the return to active as a
            // revocation entry whose reason is removal from the CRL, timestamped with local now.
            return new CertificateStatus()
            {
                Value = DSSCertificateStatusEnum.ACTIVE,
                RevocationInfo = new RevocationInfo()
                {
                    RevocationComments = comments,
                    RevocationDate = System.DateTime.Now,
                    RevocationReason = CertRevokeReasonEnum.CRL_REASON_REMOVE_FROM_CRL
                }
            };
        }
    }

    /// <summary>
    /// Информация об аннулировании сертификата.
    /// </summary>
    [DataContract]
    public class RevocationInfo
    {
        /// <summary>
        /// Причина аннулирования сертификата.
        /// </summary>
        [DataMember]
        public CertRevokeReasonEnum RevocationReason { get; set; }

        /// <summary>
        /// Дата аннулирования сертификата.
        /// </summary>
        [DataMember]
        public System.DateTime RevocationDate { get; set; }

        /// <summary>
        /// Filled from the comments argument of the hold, revoke and unhold factories; it is null
        /// when that argument is omitted.
        /// </summary>
        [DataMember]
        public string RevocationComments { get; set; }

        /// <summary>
        /// Дата восстановления сертфииката.
        /// </summary>
        [DataMember]
        public System.DateTime UnholdDate { get; set; }

        /// <summary>
        /// Различающее имя с запроса.
        /// </summary>
        [DataMember]
        public string DistName { get; set; }

        /// <summary>
        /// Дата запроса
        /// </summary>
        [DataMember]
        public System.DateTime RequestDate { get; set; }

        /// <summary>
        /// Дата обработки запроса.
        /// </summary>
        [DataMember]
        public System.DateTime ApproveDate { get; set; }

        /// <summary>
        /// A string, not an enum; among the factories only GetHoldStatus sets it.
        /// </summary>
        [DataMember]
        public string UnholdAction { get; set; }

        /// <summary>
        /// Серийный номер запроса
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Запрос 
        /// </summary>
        [DataMember]
        public string SignedRequest { get; set; }
    }
}
