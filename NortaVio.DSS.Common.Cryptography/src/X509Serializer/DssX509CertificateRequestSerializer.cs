/*
 * Writes a PKCS#10 certificate request as an XML document rooted at a pki "request" element:
 * version first, then subject, public key, attributes and signed content. Each optional part is
 * written only when the parsed request has it. The request comes from a Base64 string, raw bytes
 * or an existing X509CertificateRequest. The first two forms are parsed into
 * X509CertificateRequest at construction, so bad input fails there. The Stream, TextWriter and
 * StringBuilder wrappers and the instance SerializeInternal all call the XmlWriter overload.
 * Private helpers write the attribute set, the enrollment provider data and any other attributes,
 * reusing the shared DssX509Serializer writers for names, keys, algorithms and hex values.
 */
using NortaVio.DSS.Common.Cryptography.Native;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using NortaVio.DSS.Common.Cryptography.Pkcs;

namespace NortaVio.DSS.Common.Cryptography.X509Serializer
{
    /// <summary>
    /// Сериализатор запроса на сертификат формата PKCS#10.
    /// </summary>
    public sealed class DssX509CertificateRequestSerializer : DssX509Serializer<X509CertificateRequest>
    {
        private X509CertificateRequest certRequest;

        /// <summary>
        /// Инициализирует новый экземпляр класса сериалиатора, с переданным запросом на сертификат.
        /// </summary>
        /// <param name="base64CertificateRequest">Запроса на сертификат формата PKCS#10 в формате Base 64.</param>
        public DssX509CertificateRequestSerializer(string base64CertificateRequest)
        {
            // For text that is not valid Base64, Convert.FromBase64String throws FormatException
            // before any request parsing happens.
            byte[] certData = System.Convert.FromBase64String(base64CertificateRequest);
            certRequest = new X509CertificateRequest(certData);
            IsSerialized = false;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса сериалиатора, с переданным запросом на сертификат.
        /// </summary>
        /// <param name="rawCertRequest">Данные запроса на сертификат формата PKCS#10.</param>
        public DssX509CertificateRequestSerializer(byte[] rawCertRequest)
        {
            certRequest = new X509CertificateRequest(rawCertRequest);
            IsSerialized = false;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса сериалиатора, с переданным запросом на сертификат.
        /// </summary>
        /// <param name="x509CertRequest">Запрос на сертификат для сериализации.</param>
        public DssX509CertificateRequestSerializer(X509CertificateRequest x509CertRequest)
        {
            certRequest = x509CertRequest;
            IsSerialized = false;
        }

        ///<inheritdoc/>
        protected override X509CertificateRequest SerializationObject
        {
            get { return certRequest; }
        }

        /// <summary>
        /// Проверяет, разрешается ли сериализовать объект заданного типа.
        /// </summary>
        protected override void CanSerializeInternal()
        {
        }

        ///<inheritdoc/>
        protected override void SerializeInternal(System.Xml.XmlWriter writer, X509CertificateRequest x509Object)
        {
            Serialize(writer, x509Object);
        }

        /// <summary>
        /// Сериализует запрос на сертификат в поток.
        /// </summary>
        /// <param name="output">Выходной поток.</param>
        /// <param name="request">Запрос на сертификат для сериализации.</param>
        public static void Serialize(Stream output, X509CertificateRequest request)
        {
            // Arguments are not checked in the wrappers. A null request is rejected by the
            // XmlWriter overload with ArgumentNullException, and XmlWriter.Create rejects a null
            // output.
            using (XmlWriter writer = XmlWriter.Create(output))
            {
                Serialize(writer, request);
            }
        }

        /// <summary>
        /// Сериализует запрос на сертификат в поток.
        /// </summary>
        /// <param name="output">Выходной поток.</param>
        /// <param name="request">Запрос на сертификат для сериализации.</param>
        public static void Serialize(TextWriter output, X509CertificateRequest request)
        {
            using (XmlWriter writer = XmlWriter.Create(output))
            {
                Serialize(writer, request);
            }
        }

        /// <summary>
        /// Сериализует запрос на сертификат в поток.
        /// </summary>
        /// <param name="output">Выходной поток.</param>
        /// <param name="request">Запрос на сертификат для сериализации.</param>
        public static void Serialize(StringBuilder output, X509CertificateRequest request)
        {
            using (XmlWriter writer = XmlWriter.Create(output))
            {
                Serialize(writer, request);
            }
        }

        /// <summary>
        /// Сериализует запрос на сертификат в поток.
        /// </summary>
        /// <param name="writer">Выходной поток.</param>
        /// <param name="request">Запрос на сертификат для сериализации.</param>
        public static void Serialize(XmlWriter writer, X509CertificateRequest request)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // Writes the declaration and opens the root. The subject, public key and
            // signed-content blocks are skipped when the request lacks them, so readers of this
            // XML must allow those elements to be absent.
            writer.WriteStartDocument();
            writer.WriteStartElement(PkiPrefix, "request", PkiNamespace);

            WriteVersion(writer, request.Version);

            // Уникальное имя.
            if (request.Subject != null)
            {
                DssX509Serializer.WriteSubject(writer, request.Subject);
            }

            // Открытый ключ.
            if (request.SubjectPublicKeyInfo != null)
            {
                DssX509Serializer.WriteSubjectPublicKeyInfo(writer, request.SubjectPublicKeyInfo);
            }

            // Атрибуты.
            WriteAttributes(writer, request);

            // Подписанное содержимое.
            if (request.SignedContentInfo != null)
            {
                WriteSignedContent(writer, request.SignedContentInfo);
            }
        }

        #region PKCS#10 serializer helpers

        private static void WriteVersion(XmlWriter writer, int version)
        {
            writer.WriteStartElement("version", PkiNamespace);
            // The attribute holds the raw PKCS#10 version and the text holds that value plus one.
            // For example, a request with Version 0 gives value="0" and text "1", the opposite
            // arithmetic from the certificate serializer's one-based input.
            writer.WriteAttributeString("value", PkiNamespace, version.ToString());
            writer.WriteString((version + 1).ToString());
            writer.WriteEndElement();
        }

        private static void WriteSignedContent(XmlWriter writer, CertSignedContentInfo signedContent)
        {
            if (signedContent == null)
            {
                throw new ArgumentNullException("signedContent");
            }

            // The algorithm OID string from the native structure is wrapped in an Oid for the
            // shared writer. The signature value then follows inside the same signed-content
            // element.
            writer.WriteStartElement("signed-content", PkiNamespace);

            // Алгоритм подписи.
            DssX509Serializer.WriteSignatureAlgorithm(writer, new Oid(signedContent.SignatureAlgorithm.pszObjId));

            WriteSignatureValue(writer, signedContent.Signature);

            writer.WriteEndElement(); // Signed content.
        }

        private static void WriteSignatureValue(XmlWriter writer, CryptBitBlob signature)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }

            writer.WriteStartElement("signature-value", PkiNamespace);
            // The signature is written as hex of its bytes plus the unused-bit count of the bit
            // string, cast from uint to int for the shared writer.
            DssX509Serializer.WriteValue(writer, DssX509Serializer.GetHexString(signature.pbData), (int) signature.cUnusedBits);
            writer.WriteEndElement();
        }

        private static void WriteAttributes(XmlWriter writer, X509CertificateRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // A request with no attributes produces no attributes element at all, rather than an
            // empty one.
            if (request.AttributesCount < 1)
            {
                return;
            }

            writer.WriteStartElement("attributes", PkiNamespace);
            // The count attribute comes from AttributesCount. The elements written below come
            // separately from Extensions, CspInfo and Attributes.
            writer.WriteAttributeString("count", PkiNamespace, request.AttributesCount.ToString());

            // Атрибут расширений.
            if (request.Extensions.Count > 0)
            {
                // Each attribute is written as an algorithm element naming its OID, followed by
                // its content. Here that is the extensions OID and then the extension list; the
                // provider and the other attributes follow the same OID-then-content pattern.
                DssX509Serializer.WriteAlgorithm(writer, request.ExtensionsOid);
                DssX509Serializer.WriteExtensions(writer, request.Extensions);
            }

            // Атрибут сведений о криптопровайдере.
            if (request.CspInfo != null)
            {
                WriteEnrollmentProvider(writer, request.CspInfo);
            }

            // Прочие атрибуты.
            WriteOtherAttributes(writer, request.Attributes);

            writer.WriteEndElement(); // Attributes.
        }

        private static void WriteEnrollmentProvider(XmlWriter writer, CspInfo cspInfo)
        {
            if (cspInfo == null)
            {
                throw new ArgumentNullException("cspInfo");
            }

            // This fixed OID is written as the algorithm element ahead of the provider data,
            // matching the OID-then-content pattern of the other attributes.
            DssX509Serializer.WriteAlgorithm(writer, new Oid("1.3.6.1.4.1.311.13.2.2"));
            writer.WriteStartElement("enrollment-provider", PkiNamespace);

            // Спецификация ключа.
            writer.WriteStartElement("key-spec", PkiNamespace);
            writer.WriteString(cspInfo.KeySpec);
            writer.WriteEndElement();

            // Имя криптопровайдера.
            writer.WriteStartElement("csp-name", PkiNamespace);

            // Имя криптопровайдера.
            writer.WriteStartElement("value", PkiNamespace);
            // The xml prefix maps to its reserved namespace, so passing null for the namespace is
            // accepted. The language tag is fixed whatever text the provider name contains.
            writer.WriteAttributeString("xml", "lang", null, "ru");
            writer.WriteValue(cspInfo.Name);
            writer.WriteEndElement();

            writer.WriteEndElement();

            // Подпись криптопровайдера.
            writer.WriteStartElement("csp-signature", PkiNamespace);
            // The provider signature uses the same hex-plus-unused-bits encoding as
            // signature-value.
            DssX509Serializer.WriteValue(writer, DssX509Serializer.GetHexString(cspInfo.Signature.pbData),
              (int) cspInfo.Signature.cUnusedBits);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        private static void WriteOtherAttributes(XmlWriter writer, CryptAttribute[] attributes)
        {
            // A null or empty attribute array writes nothing.
            if (attributes == null || attributes.Length < 1)
            {
                return;
            }

            // Attributes are written in array order. Each one gets an algorithm element with its
            // OID, followed by one value element per value.
            foreach (CryptAttribute attribute in attributes)
            {
                DssX509Serializer.WriteAlgorithm(writer, new Oid(attribute.pszObjId));
                WriteOtherAttribute(writer, attribute);
            }
        }

        private static void WriteOtherAttribute(XmlWriter writer, CryptAttribute attribute)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            for (int i = 0; i < attribute.rgValue.Length; i++)
            {
                // Format(true) renders the value as multi-line text, using the OID to choose a
                // formatter. For an OID with no known formatter the output is a hex dump. The
                // CDATA section keeps that text as it is, without escaping.
                AsnEncodedData asnValue = new AsnEncodedData(attribute.pszObjId, attribute.rgValue[i].pbData);

                writer.WriteStartElement("value", PkiNamespace);
                writer.WriteAttributeString("xml", "lang", null, "ru");
                writer.WriteCData(asnValue.Format(true));
                writer.WriteEndElement();
            }
        }

        #endregion PKCS#10 serializer helpers
    }
}
