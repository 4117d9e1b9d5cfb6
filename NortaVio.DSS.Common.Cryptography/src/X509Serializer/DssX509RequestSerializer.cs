/*
 * Writes a certificate revocation request as an XML document rooted at a pki "revocation-request"
 * element, built from the RevInfo of a DSSRevRequest. Subject, serial number and reason are always
 * written. The revocation and unhold dates appear only when they differ from default DateTime, and
 * the unhold action only when its string is non-empty. The constructor stores the request, which
 * SerializationObject exposes and SerializeInternal passes to the static writer.
 */
using NortaVio.DSS.Common.Service;

using System;
using System.Globalization;
using System.Xml;

namespace NortaVio.DSS.Common.Cryptography.X509Serializer
{
    /// <summary>
    /// Объект сериализатора для сертификата.
    /// </summary>
    public class DssX509RequestSerializer : DssX509Serializer<DSSRevRequest>
    {
        private readonly DSSRevRequest dssRevRevRequest;
        public DssX509RequestSerializer(DSSRevRequest x509Object)
        {
            // Rejecting null here means SerializationObject never returns null for this
            // serializer.
            if (x509Object == null) throw new ArgumentNullException("x509Object");

            dssRevRevRequest = x509Object;
        }

        protected override DSSRevRequest SerializationObject
        {
            get { return dssRevRevRequest; }
        }

        public System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate { get; set; }

        public static void Serialize(XmlWriter writer, DSSRevRequest request)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            writer.WriteStartDocument();
            writer.WriteStartElement(PkiPrefix, "revocation-request", PkiNamespace);

            // Уникальное имя.
            DssX509Serializer.WriteSubject(writer, request.RevInfo.DistName);

            // Серийный номер.
            WriteSerialNumber(writer, request.RevInfo.SerialNumber);

            // Причина отзыва
            WriteReason(writer, request.RevInfo.RevocationReason);

            // дата отзыва
            WriteRevocationDate(writer, request.RevInfo.RevocationDate);

            // дата разблокировки
            WriteUnHoldDate(writer, request.RevInfo.UnholdDate);

            // код действия разблокировки
            if (!string.IsNullOrEmpty(request.RevInfo.UnholdAction))
            {
                int reason;
                // The unhold action arrives as text and must parse as an int, such as "6". Any
                // other non-empty text, such as "hold", throws InvalidOperationException after the
                // earlier elements have already been written to the writer.
                if (!int.TryParse(request.RevInfo.UnholdAction, out reason))
                    throw new InvalidOperationException($"Invalid unhold action code {request.RevInfo.UnholdAction}");

                // The parsed number is cast to CertRevokeReasonEnum without a range check, so any
                // integer is accepted and written back as the same number.
                WriteUnholdAction(writer, (CertRevokeReasonEnum)reason);
            }

            // WriteEndDocument also closes the root revocation-request element, which is still
            // open at this point.
            writer.WriteEndDocument();
        }

        protected override void CanSerializeInternal()
        {
        }

        /// <inheritdoc />>
        protected override void SerializeInternal(XmlWriter writer, DSSRevRequest x509Object)
        {
            Serialize(writer, x509Object);
        }

        private static void WriteCommonName(XmlWriter writer, string commonName)
        {
            if (string.IsNullOrEmpty(commonName))
            {
                throw new ArgumentNullException(commonName);
            }

            writer.WriteStartElement("commonName", PkiNamespace);
            writer.WriteString(commonName);
            writer.WriteEndElement();
        }

        private static void WriteReason(XmlWriter writer, CertRevokeReasonEnum reason)
        {
            writer.WriteStartElement("revocation-reason", PkiNamespace);
            // The reason is written as its integer value with the invariant culture, so the digits
            // do not depend on the machine's locale.
            writer.WriteString(((int)reason).ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        private static void WriteUnholdAction(XmlWriter writer, CertRevokeReasonEnum reason)
        {
            writer.WriteStartElement("unhold-action", PkiNamespace);
            writer.WriteString(((int)reason).ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }        

        private static void WriteRevocationDate(XmlWriter writer, DateTime revocationDate)
        {
            // A default DateTime, midnight on 1 January of year 1, means the date is not set, and
            // no element is written.
            if (revocationDate == new DateTime())
            {
                return;
            }

            writer.WriteStartElement("revocation-date", PkiNamespace);
            // ToShortDateString follows the current culture, so the same date is written
            // differently on machines with different settings; the unhold date below behaves the
            // same way.
            writer.WriteString(revocationDate.ToShortDateString());
            writer.WriteEndElement();
        }
        private static void WriteSerialNumber(XmlWriter writer, string serialNumber)
        {
            writer.WriteElementString("serial-number", PkiNamespace, serialNumber);
        }

        private static void WriteUnHoldDate(XmlWriter writer, DateTime unholdDate)
        {
            if (unholdDate == new DateTime())
            {
                return;
            }

            writer.WriteStartElement("unhold-date", PkiNamespace);
            writer.WriteString(unholdDate.ToShortDateString());
            writer.WriteEndElement();
        }
    }
}
