/*
 * Turns an X509Certificate2 into an XML document whose root pki "certificate" element holds, in a
 * fixed order, version, serial number, issuer, validity, subject, public key, extensions and a
 * signed-content block. The Stream, TextWriter and StringBuilder overloads check their arguments,
 * open an XmlWriter on the target and hand off to the XmlWriter overload. That overload does all
 * of the writing through private helpers and the shared DssX509Serializer routines. The instance
 * form keeps the certificate passed to the constructor and exposes it as SerializationObject, and
 * SerializeInternal calls the same static path, so both entry points produce the same XML.
 */
using NortaVio.DSS.Common.Cryptography.X509Serializer;
using NortaVio.DSS.Common.Utils;

using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace NortaVio.DSS.SignatureServer.Managers
{
    /// <summary>
    /// Объект сериализатора для расширенного класса <see cref="System.Security.Cryptography.X509Certificates.X509Certificate2"/>.
    /// </summary>
    public sealed class DssX509Certificate2Serializer : DssX509Serializer<X509Certificate2>
    {
        /// <summary>
        /// Certificate given at construction. It is not checked for null here; the static Serialize
        /// overload that does the writing rejects a null certificate with ArgumentNullException.
        /// </summary>
        private X509Certificate2 certificate;

        ///<inheritdoc/>
        protected override X509Certificate2 SerializationObject
        {
            get { return certificate; }
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса сериалиатора, с переданным сертификатом.
        /// </summary>
        /// <param name="certificate"><see cref="X509Certificate2"/> который необходимо сериализовать.</param>
        public DssX509Certificate2Serializer(X509Certificate2 certificate)
        {
            this.certificate = certificate;
        }

        /// <summary>
        /// Проверяет, разрешается ли сериализовать объект заданного типа.
        /// </summary>
        protected override void CanSerializeInternal()
        {
        }

        /// <summary>
        /// Сериализует X509 сертификат в поток.
        /// </summary>
        /// <param name="output">Выходной поток.</param>
        /// <param name="certificate">Объект, сериализуемый в XML.</param>
        public static void Serialize(Stream output, X509Certificate2 certificate)
        {
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }

            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }

            // The using block disposes the XmlWriter once the document is written, which flushes
            // buffered XML into the stream. With default settings CloseOutput is false, so the
            // caller's stream stays open afterwards.
            using (XmlWriter writer = XmlWriter.Create(output))
            {
                Serialize(writer, certificate);
            }
        }

        /// <summary>
        /// Сериализует X509 сертификат в строку.
        /// </summary>
        /// <param name="output">Выходная строка.</param>
        /// <param name="certificate">Объект, сериализуемый в XML.</param>
        public static void Serialize(TextWriter output, X509Certificate2 certificate)
        {
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }

            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }

            // Disposing the writer flushes the XML into the TextWriter; the TextWriter itself is
            // left open for the caller.
            using (XmlWriter writer = XmlWriter.Create(output))
            {
                Serialize(writer, certificate);
            }
        }

        /// <summary>
        /// Сериализует X509 сертификат в строку.
        /// </summary>
        /// <param name="output">Выходной поток.</param>
        /// <param name="certificate">Объект, сериализуемый в XML.</param>
        public static void Serialize(StringBuilder output, X509Certificate2 certificate)
        {
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }

            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }

            // The XML is appended to the caller's StringBuilder, after any text it already holds,
            // and it is complete once the writer is disposed.
            using (XmlWriter writer = XmlWriter.Create(output))
            {
                Serialize(writer, certificate);
            }
        }

        /// <summary>
        /// Сериализует X509 сертификат в поток.
        /// </summary>
        /// <param name="writer">Выходной поток.</param>
        /// <param name="certificate">Объект, сериализуемый в XML.</param>
        public static void Serialize(XmlWriter writer, X509Certificate2 certificate)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }

            // Writes the XML declaration and opens the root element. The sequence of helper calls
            // below fixes the order of the child elements in the output.
            writer.WriteStartDocument();
            writer.WriteStartElement(PkiPrefix, "certificate", PkiNamespace);

            // Версия.
            WriteVersion(writer, certificate.Version);

            // Серийный номер.
            WriteSerialNumber(writer, certificate.SerialNumber);

            // Издатель.
            WriteIssuer(writer, certificate.Issuer);

            // Действителен с/по.
            WriteValidity(writer, certificate);

            // Субъект.
            DssX509Serializer.WriteSubject(writer, certificate.Subject);

            // Открытый ключ субъекта. 
            DssX509Serializer.WriteSubjectPublicKeyInfo(writer, certificate.PublicKey);

            // Расширения.
            DssX509Serializer.WriteExtensions(writer, certificate.Extensions);

            // Подписанное содержимое.
            WriteSignedContent(writer, certificate);

            // WriteEndDocument also closes the root certificate element, which is left open above
            // without a matching WriteEndElement.
            writer.WriteEndDocument();
        }

        ///<inheritdoc/>>
        protected override void SerializeInternal(System.Xml.XmlWriter writer, X509Certificate2 certificate)
        {
            // Instance serialization goes through the same static overload, so it produces exactly
            // the same XML as a direct call.
            Serialize(writer, certificate);
        }
        

        #region Certificate helpers

        private static void WriteVersion(XmlWriter writer, int version)
        {
            writer.WriteStartElement("version", PkiNamespace);
            // The attribute holds the zero-based version as it is encoded in the certificate, and
            // the text holds the version as it is displayed. For example, a v3 certificate has
            // Version 3 and is written as value="2" with text "3".
            writer.WriteAttributeString("value", PkiNamespace, (version - 1).ToString());
            writer.WriteString(version.ToString());
            writer.WriteEndElement();
        }

        private static void WriteSerialNumber(XmlWriter writer, string serialNumber)
        {
            // The serial number is written exactly as the certificate reports it, with no
            // reformatting.
            writer.WriteElementString("serial-number", PkiNamespace, serialNumber);
        }

        private static void WriteIssuer(XmlWriter writer, string issuerName)
        {
            // The issuer string is parsed into a DistinguishName so that WriteEncodedName can
            // write its parts, instead of writing the raw string.
            DistinguishName distName = new DistinguishName(issuerName);

            writer.WriteStartElement("issuer", PkiNamespace);
            DssX509Serializer.WriteEncodedName(writer, distName);
            writer.WriteEndElement();
        }

        private static void WriteValidity(XmlWriter writer, X509Certificate2 certificate)
        {
            writer.WriteStartElement("validity", PkiNamespace);
            // DateTime.ToString() uses the current culture, and X509Certificate2 reports these
            // times in local time. The text therefore differs between machines with different
            // culture or time zone settings.
            writer.WriteElementString("notBefore", PkiNamespace, certificate.NotBefore.ToString());
            writer.WriteElementString("notAfter", PkiNamespace, certificate.NotAfter.ToString());
            writer.WriteEndElement();
        }

        private static void WriteIssuerUniqueIdentifier(XmlWriter writer, X509Certificate2 certificate)
        {
            CertificateUtil.CryptBitBlob uniqueId = CertificateUtil.GetUniqueID(certificate, true);

            if (uniqueId != null)
            {
                writer.WriteStartElement("issuer-unique-identifier", PkiNamespace);
                DssX509Serializer.WriteValue(writer, DssX509Serializer.GetHexString(uniqueId.pbData), uniqueId.UnUsedBits);
                writer.WriteEndElement();
            }
        }

        private static void WriteSubjectUniqueIdentifier(XmlWriter writer, X509Certificate2 certificate)
        {
            CertificateUtil.CryptBitBlob uniqueId = CertificateUtil.GetUniqueID(certificate, false);

            if (uniqueId != null)
            {
                writer.WriteStartElement("subject-unique-identifier", PkiNamespace);
                DssX509Serializer.WriteValue(writer, DssX509Serializer.GetHexString(uniqueId.pbData), uniqueId.UnUsedBits);
                writer.WriteEndElement();
            }
        }

        private static void WriteSignedContent(XmlWriter writer, X509Certificate2 certificate)
        {
            // The signature algorithm and the signature value must both be written between the
            // start and end of this one signed-content element.
            writer.WriteStartElement("signed-content", PkiNamespace);

            // Алгоритм подписи
            DssX509Serializer.WriteSignatureAlgorithm(writer, certificate.SignatureAlgorithm);
            WriteSignatureValue(writer, certificate);

            writer.WriteEndElement();

        }

        private static void WriteSignatureValue(XmlWriter writer, X509Certificate2 certificate)
        {
            // The signature is taken from the certificate as a bit blob. It is written as hex of
            // its bytes together with the count of unused bits in the last byte.
            CertificateUtil.CryptBitBlob signatureValue = CertificateUtil.GetCertificateSignature(certificate);
            writer.WriteStartElement("signature-value", PkiNamespace);
            DssX509Serializer.WriteValue(writer, DssX509Serializer.GetHexString(signatureValue.pbData), signatureValue.UnUsedBits);
            writer.WriteEndElement();
        }

        #endregion Certificate helpers
    }
}
