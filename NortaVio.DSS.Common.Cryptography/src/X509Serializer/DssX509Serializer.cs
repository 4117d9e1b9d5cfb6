using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Common.Utils;
using static System.String;

// ReSharper disable once CheckNamespace
namespace NortaVio.DSS.Common.Cryptography.X509Serializer
{
    /// <summary>
    /// Тип, реализующий сериализацию и десериализация открытых ключей
    /// установленных в протоколе PKI. Базовый класс.
    /// </summary>
    public abstract class DssX509Serializer
    {
        /// <summary>
        /// Префикс пространства имен описания структур протокола PKI.
        /// </summary>
        protected const string PkiPrefix = "pki";

        /// <summary>
        /// Пространство имен описания структур протокола PKI.
        /// </summary>
        protected const string PkiNamespace = "http://www.nortavio.ru/2001/Schema/WD1-PKI";

        /// <summary>
        /// Метод используется для получения шестнадцатеричной записи массива байт.
        /// </summary>
        /// <param name="value">Массив байт.</param>
        /// <returns>Строка с шестнадцатеричными значениями байт.</returns>
        protected static string GetHexString(byte[] value)
        {
            // BitConverter gives pairs joined by dashes, so { 0x0A, 0xFF } becomes "0A-FF" and
            // then "0A FF"; a null array throws, an empty one gives an empty string.
            return BitConverter.ToString(value).Replace('-', ' ');
        }

        /// <summary>
        /// Метод используется для записи поля Subject.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="subjectName">Информация о субъекте в виде строки.</param>
        /// <exception cref="ArgumentNullException"/>
        protected static void WriteSubject(XmlWriter writer, string subjectName)
        {
            if (subjectName == null)
            {
                throw new ArgumentNullException(nameof(subjectName));
            }

            // The subject string is parsed into its RDN components before any element is started,
            // so a parse failure leaves no open "subject" element behind.
            var distinguishName = new DistinguishName(subjectName);

            writer.WriteStartElement("subject", PkiNamespace);

            // The count and RDN elements are written inside "subject", so they must come after
            // WriteStartElement and before WriteEndElement.
            WriteEncodedName(writer, distinguishName);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод используется для записи элемента дружественного имени.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="friendlyName">Дружественное имя.</param>
        protected static void WriteFriendlyName(XmlWriter writer, string friendlyName)
        {
            // Null or empty names write no element at all rather than an empty "name" element.
            if (String.IsNullOrEmpty(friendlyName))
            {
                return;
            }

            writer.WriteStartElement("name", PkiNamespace);

            // The reserved xml prefix maps to the XML namespace automatically, so the namespace
            // argument is null here.
            writer.WriteAttributeString("xml", "lang", null, "ru");

            writer.WriteString(friendlyName);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод используется для записи элемента, реализующего свойство, доступное для чтения.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="value">Значение </param>
        /// <param name="unUsedBits">Количество неиспользуемых бит.</param>
        protected static void WriteValue(XmlWriter writer, string value, int unUsedBits = 0)
        {
            writer.WriteStartElement("value", PkiNamespace);

            // The unused-bits attribute is always written, as "0" when the caller passes nothing.
            writer.WriteAttributeString("unused-bits", PkiNamespace, unUsedBits.ToString());

            // CDATA keeps the value as is without escaping; the writer throws if the value
            // contains the sequence "]]>".
            writer.WriteCData(value);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод используется для записи DN сертификата.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="name">DN.</param>
        /// <exception cref="ArgumentNullException"/>
        protected static void WriteEncodedName(XmlWriter writer, DistinguishName name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // The count attribute goes on the element the caller has already opened, so this must
            // run before any child element is written.
            writer.WriteAttributeString("count", PkiNamespace, $"{name.RDNs.Count}");

            // The order attribute counts down from Count to 1 while the list is read from the
            // start: with three RDNs, index 0 gets order 3, index 1 order 2, index 2 order 1.
            for (var i = name.RDNs.Count; i > 0; i--)
            {
                writer.WriteStartElement("rdn", PkiNamespace);

                writer.WriteAttributeString("order", PkiNamespace, $"{i}");

                // Each rdn element always holds exactly one attribute, written by WriteRdn, so its
                // count is fixed at 1.
                writer.WriteAttributeString("count", PkiNamespace, "1");

                WriteRdn(writer, name.RDNs[name.RDNs.Count - i]);

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Метод используется для записи одного уровня.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="rdn">Один уровень DN.</param>
        /// <exception cref="ArgumentNullException"/>
        protected static void WriteRdn(XmlWriter writer, SubjectNameComponent rdn)
        {
            if (rdn == null)
            {
                throw new ArgumentNullException(nameof(rdn));
            }

            writer.WriteStartElement("rdn-attr", PkiNamespace);

            // Since each RDN holds a single attribute, its order inside the rdn is always 1.
            writer.WriteAttributeString("order", PkiNamespace, "1");

            writer.WriteAttributeString("id", PkiNamespace, rdn.OID);

            // The friendly name element is skipped when the component has no string identifier, so
            // readers must not rely on it.
            WriteFriendlyName(writer, rdn.StringIdentifier);

            writer.WriteStartElement("value", PkiNamespace);

            // Here the language goes in a PKI-namespace "lang" attribute, unlike WriteFriendlyName
            // which uses xml:lang.
            writer.WriteAttributeString("lang", PkiNamespace, "ru");

            writer.WriteString(rdn.Value);

            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод используется для записи открытого ключа
        /// сертификата с информацией об алгоритме, параметрах,
        /// используемых с данным алгоритмом, значением открытого ключа.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="publicKey">Сертификат открытого ключа.</param>
        /// <exception cref="ArgumentNullException"/>
        protected static void WriteSubjectPublicKeyInfo(XmlWriter writer, PublicKey publicKey)
        {
            if (publicKey == null)
            {
                throw new ArgumentNullException(nameof(publicKey));
            }

            writer.WriteStartElement("subject-public-key-info", PkiNamespace);

            // Algorithm details are written before the key value; the output element order follows
            // this call order.
            WritePublicKeyAlgorithm(writer, publicKey);

            WriteSubjectPublicKey(writer, publicKey);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод используется для записи информации об алглоритме
        /// открытого ключа.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="publicKey">Сертификат открытого ключа.</param>
        /// <exception cref="ArgumentNullException"/>
        protected static void WritePublicKeyAlgorithm(XmlWriter writer, PublicKey publicKey)
        {
            if (publicKey == null)
            {
                throw new ArgumentNullException(nameof(publicKey));
            }

            writer.WriteStartElement("public-key-algorithm", PkiNamespace);

            WriteAlgorithm(writer, publicKey);

            WriteParameters(writer, publicKey);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод используется для записи алгоритма.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="publicKey">Сертификат открытого ключа.</param>
        /// <exception cref="ArgumentNullException"/>
        protected static void WriteAlgorithm(XmlWriter writer, PublicKey publicKey)
        {
            if (publicKey == null)
            {
                throw new ArgumentNullException(nameof(publicKey));
            }

            writer.WriteStartElement("algorithm", PkiNamespace);

            // Oid.Value is written without a null check; an Oid without a value gives an attribute
            // with no content.
            writer.WriteAttributeString("id", PkiNamespace, publicKey.Oid.Value);

            WriteFriendlyName(writer, publicKey.Oid.FriendlyName);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод используется для записи алгоритма.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="objIdentifier">Идентификатор объекта.</param>
        /// <exception cref="ArgumentNullException"/>
        protected static void WriteAlgorithm(XmlWriter writer, Oid objIdentifier)
        {
            if (objIdentifier == null)
            {
                throw new ArgumentNullException(nameof(objIdentifier));
            }

            writer.WriteStartElement("algorithm", PkiNamespace);

            writer.WriteAttributeString("id", PkiNamespace, objIdentifier.Value);

            WriteFriendlyName(writer, objIdentifier.FriendlyName);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод используется для записи параметров открытого ключа.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="publicKey">Сертификат открытого ключа.</param>
        /// <exception cref="ArgumentNullException"/>
        protected static void WriteParameters(XmlWriter writer, PublicKey publicKey)
        {
            if (publicKey == null)
            {
                throw new ArgumentNullException(nameof(publicKey));
            }

            writer.WriteStartElement("parameters", PkiNamespace);

            // Format(false) gives a single-line text form of the encoded parameters.
            writer.WriteCData(publicKey.EncodedParameters.Format(false));

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод используется для записи открытого ключа.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="publicKey">Сертификат открытого ключа.</param>
        /// <exception cref="ArgumentNullException"/>
        protected static void WriteSubjectPublicKey(XmlWriter writer, PublicKey publicKey)
        {
            if (publicKey == null)
            {
                throw new ArgumentNullException(nameof(publicKey));
            }

            writer.WriteStartElement("subject-public-key", PkiNamespace);

            writer.WriteStartElement("value", PkiNamespace);

            writer.WriteCData(publicKey.EncodedKeyValue.Format(false));

            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод используется для записи типа алгоритма подписи
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="signatureAlgorithm">Тип алгоритма подписи.</param>
        /// <exception cref="ArgumentNullException"/>
        protected static void WriteSignatureAlgorithm(XmlWriter writer, Oid signatureAlgorithm)
        {
            if (signatureAlgorithm == null)
            {
                throw new ArgumentNullException(nameof(signatureAlgorithm));
            }

            writer.WriteStartElement("signature-algorithm", PkiNamespace);

            WriteAlgorithm(writer, signatureAlgorithm);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод используется для записи коллекции расширений.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="extensions">Коллекция расширений.</param>
        // ReSharper disable once SuggestBaseTypeForParameter
        protected static void WriteExtensions(XmlWriter writer, X509ExtensionCollection extensions)
        {
            // A null or empty collection writes nothing, not an empty "extensions" element.
            if (extensions == null || extensions.Count == 0)
            {
                return;
            }

            writer.WriteStartElement("extensions", PkiNamespace);

            writer.WriteAttributeString("count", PkiNamespace, $"{extensions.Count}");

            for (var i = 0; i < extensions.Count; i++)
            {
                writer.WriteStartElement("extension", PkiNamespace);

                // Extension order is 1-based and follows collection order, the reverse of the RDN
                // numbering above.
                writer.WriteAttributeString("order", PkiNamespace, $"{i + 1}");

                WriteExtension(writer, extensions[i]);

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод используется для записи расширения.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="x509Extension">Расширение сертификата.</param>
        /// <exception cref="ArgumentNullException"/>
        protected static void WriteExtension(XmlWriter writer, X509Extension x509Extension)
        {
            if (x509Extension == null)
            {
                throw new ArgumentNullException(nameof(x509Extension));
            }

            // Attributes are added to the "extension" element opened by the caller, so they must
            // be written before any child element.
            writer.WriteAttributeString("critical", PkiNamespace, x509Extension.Critical ? "yes" : "no");

            // This "id" attribute is written without a namespace, unlike the id attributes
            // elsewhere in this class.
            writer.WriteAttributeString("id", x509Extension.Oid.Value);

            WriteFriendlyName(writer, x509Extension.Oid.FriendlyName);

            WriteExtensionValue(writer, x509Extension);
        }

        /// <summary>
        /// Метод используется для записи значения расширения.
        /// </summary>
        /// <param name="writer">Объект XmlWriter.</param>
        /// <param name="x509Extension">Расширение сертификата.</param>
        /// <exception cref="ArgumentNullException"/>
        protected static void WriteExtensionValue(XmlWriter writer, X509Extension x509Extension)
        {
            if (x509Extension == null)
            {
                throw new ArgumentNullException(nameof(x509Extension));
            }

            writer.WriteStartElement("value", PkiNamespace);

            writer.WriteAttributeString("xml", "lang", null, "ru");

            // Format(false) gives the library's single-line text rendering of the extension value.
            writer.WriteCData(x509Extension.Format(false));

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Тип, реализующий сериализацию и десериализация объекта класса
    /// СDssCertificate в XML. Шаблонный класс.
    /// </summary>
    /// <typeparam name="T">Тип.</typeparam>
    public abstract class DssX509Serializer<T> : DssX509Serializer where T : class
    {
        /// <summary>
        /// Бит сигнализирующий сериализовался объект или нет.
        /// </summary>
        public bool IsSerialized { get; set; }

        /// <summary>
        /// Сериализованный объект.
        /// </summary>
        public string SerializedObject { get; private set; }

        /// <summary>
        /// Преобразованный объект.
        /// </summary>
        public string TransformedObject { get; private set; }

        /// <summary>
        /// Объект XmlDocument с сериализованным объектом.
        /// </summary>
        public XmlDocument XmlObject { get; private set; }

        /// <summary>
        /// Свойство класса T.
        /// </summary>
        protected abstract T SerializationObject { get; }

        /// <summary>
        /// Метод сериализации.
        /// </summary>
        // ReSharper disable once RedundantNameQualifier
        public void Serialize()
        {
            Serialize(null);
        }

        /// <summary>
        /// Метод сериализации.
        /// </summary>
        /// <param name="transform">Преобразование XML.</param>
        // ReSharper disable once RedundantNameQualifier
        public void Serialize(XslCompiledTransform transform)
        {
            // Checks run before any output, so a failed check leaves the earlier results and
            // IsSerialized unchanged.
            CanSerialize();

            var builderResult = new StringBuilder();

            // The writer must be disposed before reading the builder, since disposing flushes
            // buffered output into it.
            using (var writer = XmlWriter.Create(builderResult))
            {
                SerializeInternal(writer, SerializationObject);
            }

            SerializedObject = builderResult.ToString();

            // With no transform the transformed result is the serialized XML itself.
            TransformedObject = SerializedObject;

            if (transform != null)
            {
                var transformedObjectBuilder = new StringBuilder();

                var serializedObjectReader = new StringReader(SerializedObject);

                // The transform reads from the serialized text again rather than from XmlObject,
                // which is only built afterwards.
                using (var reader = XmlReader.Create(serializedObjectReader))
                using (var writer = XmlWriter.Create(transformedObjectBuilder))
                {
                    transform.Transform(reader, writer);
                }

                TransformedObject = transformedObjectBuilder.ToString();
            }

            XmlObject = new XmlDocument();

            // XmlObject always holds the untransformed XML, even when a transform was applied.
            XmlObject.LoadXml(SerializedObject);

            // The flag is set only after every step has succeeded; any exception earlier leaves it
            // as it was.
            IsSerialized = true;
        }

        /// <summary>
        /// Метод проверяет можно ли сериализовать.
        /// </summary>
        public void CanSerialize()
        {
            if (SerializationObject == null)
            {
                // The message is passed where ArgumentNullException expects a parameter name, so
                // it appears as ParamName.
                throw new ArgumentNullException($"Serialization object is not set.");
            }
            
            CanSerializeInternal();
        }

        /// <summary>
        /// Метод проверяет можно ли сериализовать. Переопределяется в дочернем
        /// классе.
        /// </summary>
        /// <exception cref="ArgumentNullException"/>
        protected abstract void CanSerializeInternal();

        /// <summary>
        /// Метод реализующий сериализацию объекта. Переопределяется в дочернем
        /// классе.
        /// </summary>
        /// <param name="writer">Писатель</param>
        /// <param name="x509Object">Объект для сериализации.</param>
        protected abstract void SerializeInternal(XmlWriter writer, T x509Object);
    }
}
