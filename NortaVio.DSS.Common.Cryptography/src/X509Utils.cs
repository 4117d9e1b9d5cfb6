/*
 * Static certificate helpers: writing a byte array as hex text in reverse byte order, duplicating
 * a certificate's native context, and turning an encoded name blob into text with a native call
 * made twice, once for the size and once to fill the buffer.
 */
using NortaVio.DSS.Common.Cryptography;
using NortaVio.DSS.Common.Cryptography.Native;

using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace NortaVio.DSS.Common.Cryptography
{
    /// <summary>
    /// Вспомогательные функции для работы с сертификатами.
    /// </summary>
    public static class X509Utils
    {
        /// <summary>
        /// Кодирует последовательность байт.
        /// </summary>
        /// <param name="sArray">Последовательность байт.</param>
        /// <returns>Закодированная последовательность.</returns>
        public static string EncodeHexStringFromInt(byte[] sArray)
        {
            // The bytes are reversed before conversion, so a little-endian integer reads most
            // significant byte first; for example, {0x01, 0xA2} gives "A201". Null input returns
            // null, and an empty array gives an empty string.
            return sArray != null
                ? BitConverter.ToString(sArray.Reverse().ToArray(), 0, sArray.Length).Replace("-", string.Empty)
                : null;
        }

        /// <summary>
        /// Возвращает описатель контекста сертификата.
        /// </summary>
        /// <param name="certificate"><see cref="X509Certificate2"/> с которым работает функция.</param>
        /// <returns><see cref="SafeCertContextHandle"/> контекста сертификата.</returns>
        public static SafeCertContextHandle GetCertContext(X509Certificate2 certificate)
        {
            // The returned handle owns a duplicate of the context that lives independently of the
            // certificate object. The caller must dispose it.
            SafeCertContextHandle paCertContext =
                NativeMethods.CertDuplicateCertificateContextSafe(certificate.Handle);

            // KeepAlive stops the certificate from being finalized while its Handle is still being
            // used by the native call above.
            GC.KeepAlive (certificate);

            return paCertContext;
        }

        public static string CertNameToString (CRYPTOAPI_BLOB cnb, uint encodingType)
        {
			// The first call passes a null buffer to get the size needed, counting the terminator.
			// The second call fills a buffer of exactly that size.
			uint returnedBytes = NativeMethods.CertNameToStr (UnsafeNativeMethods.X509_ASN_ENCODING, ref cnb, encodingType, null, 0);

			// A result of 1 counts only the terminator, meaning an empty name, and it is thrown as
			// a Win32Exception here as well as after the second call.
			if (returnedBytes == 1)
			{
				int lastError = Marshal.GetLastWin32Error ();
				throw new Win32Exception (lastError);
			}

			StringBuilder encodedString = new StringBuilder ((int) returnedBytes);

			returnedBytes = NativeMethods.CertNameToStr (UnsafeNativeMethods.X509_ASN_ENCODING, ref cnb, encodingType, encodedString, returnedBytes);

			if (returnedBytes == 1)
			{
				int lastError = Marshal.GetLastWin32Error ();
				throw new Win32Exception (lastError);
			}

			return encodedString.ToString ();
		}
    }
}
