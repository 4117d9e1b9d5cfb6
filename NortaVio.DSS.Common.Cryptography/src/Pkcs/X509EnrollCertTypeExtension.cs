/*
 * Builds the certificate-template extension for a request by DER-encoding the template name as a
 * BMPString: tag 0x1E, then a length, then the name as big-endian UTF-16. The base X509Extension
 * holds the encoded bytes, while TemplateName keeps the original text.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace NortaVio.DSS.Common.Cryptography.Pkcs
{
    /// <summary>
    /// Расширение запроса «тип сертификата» (1.3.6.1.4.1.311.20.2): имя шаблона сертификата,
    /// закодированное как BMPString.
    /// </summary>
    public sealed class X509EnrollCertTypeExtension : X509Extension
    {
        public const string OidValue = "1.3.6.1.4.1.311.20.2";

        public X509EnrollCertTypeExtension(string templateName, bool critical)
            : base(OidValue, Encode(templateName), critical)
        {
            TemplateName = templateName;
        }

        public string TemplateName { get; }

        private static byte[] Encode(string templateName)
        {
            // Encode runs as a base-constructor argument, so a null name is rejected before any
            // extension object exists.
            if (templateName == null)
                throw new ArgumentNullException(nameof(templateName));
            byte[] value = Encoding.BigEndianUnicode.GetBytes(templateName);
            // Lengths under 128 bytes use the short form; longer ones use 0x81 or 0x82 followed by
            // one or two length bytes. For example, "User" gives 8 bytes and the header 1E 08,
            // while a 100-character name gives 200 bytes and the header 1E 81 C8.
            byte[] length = value.Length < 0x80
                ? new[] { (byte)value.Length }
                : value.Length < 0x100
                    ? new byte[] { 0x81, (byte)value.Length }
                    : new byte[] { 0x82, (byte)(value.Length >> 8), (byte)value.Length };
            var encoded = new byte[1 + length.Length + value.Length];
            encoded[0] = 0x1E;
            length.CopyTo(encoded, 1);
            value.CopyTo(encoded, 1 + length.Length);
            return encoded;
        }
    }
}
