/*
 * Computes a GOST R 34.11-94 hash of a certificate's raw DER bytes through the Windows CryptoAPI
 * and returns it as an uppercase hex string, in the same format as Thumbprint. It opens a
 * verify-only context for the GOST provider type, creates a hash object, feeds it the whole
 * encoding and reads the value back. The nested using blocks dispose the hash before the provider.
 * Any failing native call returns null instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    /// <summary>
    /// ГОСТ-отпечатки сертификатов через СКЗИ.
    /// </summary>
    public static class X509Certificate2GostExtensions
    {
        /// <summary>
        /// HP_HASHVAL is the CryptGetHashParam selector that returns the finished hash value.
        /// </summary>
        private const uint HP_HASHVAL = 0x0002;

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool CryptGetHashParam(SafeCryptHashHandle hHash, uint dwParam, byte[] pbData, ref uint pdwDataLen, uint dwFlags);

        /// <summary>
        /// Отпечаток сертификата по ГОСТ Р 34.11-94 (шестнадцатеричная строка в верхнем регистре, как Thumbprint)
        /// или null, если СКЗИ не смог его вычислить.
        /// </summary>
        public static string GetGost341194CertHash(this X509Certificate2 certificate)
        {
            if (!NativeMethods.CryptAcquireContext(out SafeCryptProviderHandle hProv, null, null, NativeMethods.PROV_GOST_2001_DH,
                    (uint)NativeConstants.CryptContextFlags.CRYPT_VERIFYCONTEXT))
                return null;
            using (hProv)
            {
                if (!NativeMethods.CryptCreateHash(hProv, NativeMethods.CALG_GR3411, IntPtr.Zero, 0, out SafeCryptHashHandle hHash))
                    return null;
                using (hHash)
                {
                    byte[] data = certificate.RawData;
                    // 32 bytes fits the 256-bit GOST R 34.11-94 digest. cb goes in as the buffer
                    // size and comes back as the number of bytes actually written.
                    var hash = new byte[32];
                    uint cb = (uint)hash.Length;
                    if (!NativeMethods.CryptHashData(hHash, data, (uint)data.Length, 0) ||
                        !CryptGetHashParam(hHash, HP_HASHVAL, hash, ref cb, 0))
                        return null;
                    // BitConverter turns {0x0A, 0xFF} into "0A-FF", and removing the dashes leaves
                    // "0AFF".
                    return BitConverter.ToString(hash, 0, (int)cb).Replace("-", string.Empty);
                }
            }
        }
    }
}
