/*
 * Looks up certificates in Windows certificate stores by thumbprint and answers yes/no questions
 * about them: whether the chain or validity dates hold, and whether the private key's usage period
 * still covers a date. Each thumbprint-based method gets a caller-owned copy through
 * TryGetCertificate and throws InvalidOperationException when nothing matches. It then passes the
 * copy to the overload that takes an X509Certificate2 and disposes it in a finally block. The
 * private key check goes through native CryptoAPI calls wrapped in safe handles.
 * GetHexFromUnknownString turns a thumbprint given as base64url, base64 or hex into a hex string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.MonitoringTool.Properties;

namespace NortaVio.DSS.MonitoringTool.Tester
{
    /// <summary>
    /// Lookups by thumbprint return a copy of the stored certificate, with its private key link, so
    /// the caller owns and disposes it apart from the store.
    /// </summary>
    public static class CertificateHelper
    {

        /// <summary>
        /// A missing certificate throws instead of returning false, so callers can tell "not found"
        /// from "not valid". The chain is built in machine context only when the certificate came
        /// from LocalMachine.
        /// </summary>
        public static bool ValidateCertificateByThumbprint(string thumbprint, StoreName storeName, 
            StoreLocation storeLocation, bool testRevocation)
        {
            X509Certificate2 certificate;
            if (!TryGetCertificate(thumbprint, storeName, storeLocation, out certificate))
            {
                throw new InvalidOperationException(string.Format(Resources.MissingCertificateError, thumbprint, storeLocation, storeName));
            }
            try
            {
                return ValidateCertificate(certificate, testRevocation, storeLocation == StoreLocation.LocalMachine);
            }
            finally
            {
                certificate?.Dispose();
            }
        }

        /// <summary>
        /// Both bounds are inclusive, so a date equal to NotBefore or NotAfter is valid. Only a
        /// date strictly before NotBefore or strictly after NotAfter gives false.
        /// </summary>
        public static bool CheckCertificateByDate(X509Certificate2 cert, DateTime date)
        {
            if (cert.NotAfter.CompareTo(date) < 0 ||
               cert.NotBefore.CompareTo(date) > 0)
            {
                return false;
            }
            return true;
        }

        public static bool CheckCertificateByDate(string thumbprint, DateTime date, StoreName storeName, StoreLocation storeLocation)
        {
            X509Certificate2 certificate;
            if (!TryGetCertificate(thumbprint, storeName, storeLocation, out certificate))
            {
                throw new InvalidOperationException(string.Format(Resources.MissingCertificateError, thumbprint, storeLocation, storeName));
            }
            try
            {
                return CheckCertificateByDate(certificate, date);
            }
            finally
            {
                certificate?.Dispose();
            }
        }

        /// <summary>
        /// Never throws: any exception from the self-signed test or from chain building becomes
        /// false.
        /// </summary>
        public static bool ValidateCertificate(X509Certificate2 certificate, bool testRevocation, bool machineContext)
        {
            try
            {
                // A self-signed certificate skips chain building and is judged only by its dates
                // against local DateTime.Now.
                if (TestSelfSigned(certificate))
                {
                    return CheckCertificateByDate(certificate, DateTime.Now);
                }
                using (var chain = new X509Chain(machineContext))
                {
                    // Revocation checking keeps the chain policy default unless testRevocation is
                    // false. When it is false, checking is turned off, so unreachable revocation
                    // endpoints can't fail the result.
                    if (!testRevocation)
                    {
                        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                    }
                    return chain.Build(certificate);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uses falseOnNotFound's default of false, so a key with no known end date passes.
        /// </summary>
        public static bool CheckPrivateKeyPeriodByDate(string thumbprint, DateTime date, StoreName storeName, StoreLocation storeLocation)
        {
            X509Certificate2 certificate;
            if (!TryGetCertificate(thumbprint, storeName, storeLocation, out certificate))
            {
                throw new InvalidOperationException(string.Format(Resources.MissingCertificateError, thumbprint, storeLocation, storeName));
            }
            try
            {
                return CheckPrivateKeyPeriodByDate(certificate, date) ;
            }
            finally
            {
                certificate?.Dispose();
            }
        }

        /// <summary>
        /// The key's effective end is the earlier of two dates: the lifetime reported by the key
        /// provider and the certificate's private key usage period extension. For example, if the
        /// provider reports an end one year ahead and the extension ends one month ahead, the month
        /// wins, and a date two months ahead returns false.
        /// </summary>
        public static bool CheckPrivateKeyPeriodByDate(X509Certificate2 cert, DateTime date, bool falseOnNotFound = false)
        {
            DateTime? notAfter = null;
            // Works on a duplicated native context, so the safe handle can release it without
            // touching the handle that cert owns.
            using (SafeCertContextHandle pCertCntxt = NativeMethods.CertDuplicateCertificateContextSafe(cert.Handle))
            {
                if (pCertCntxt.IsInvalid || pCertCntxt.IsClosed)
                {
                    throw new Exception(Resources.CertDuplicateContextError);
                }

                uint acquireOptions = 0;
                IntPtr hProv;
                bool doFree;
                // USE_PROV_INFO finds the key through the certificate's stored provider info, and
                // COMPARE_KEY requires the key to match the certificate's public key. If the key
                // can't be acquired, this throws Win32Exception rather than returning false.
                if (!NativeMethods.CryptAcquireCertificatePrivateKey(pCertCntxt.DangerousGetHandle(), NativeMethods.CRYPT_ACQUIRE_USE_PROV_INFO_FLAG
                                                                     | NativeMethods.CRYPT_ACQUIRE_COMPARE_KEY_FLAG,
                    IntPtr.Zero, out hProv, ref acquireOptions, out doFree))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                // doFree, as reported by the acquire call, tells the handle whether the caller
                // must release the provider.
                using (var cryptProv = new SafeCryptProviderHandle(hProv, doFree))
                {
                    var pInfo = NativeMethods.GetKeyLifeTime(cryptProv);
                    if (pInfo != null && pInfo.HasNotAfter)
                    {
                        notAfter = pInfo.NotAfter;
                    }
                }
                // The indexer returns null when the certificate has no extension with this OID;
                // the provider's date then stands alone.
                var ext = cert.Extensions[NativeMethods.szOID_PRIVATEKEY_USAGE_PERIOD];
                if (ext != null)
                {
                    var info = NativeMethods.DecodePrivateKeyUsagePeriodValidity(ext.RawData, (uint)ext.RawData.Length);
                    if (info.HasNotAfter)
                    {
                        var usagePeriodNotAfter = info.NotAfter;
                        if (!notAfter.HasValue || notAfter.Value.CompareTo(usagePeriodNotAfter) > 0)
                        {
                            notAfter = usagePeriodNotAfter;
                        }
                    }
                }
                // When neither source gives an end date, falseOnNotFound decides the result. An
                // end date equal to the checked date still passes.
                if (notAfter.HasValue)
                {
                    if (notAfter.Value.CompareTo(date) < 0) return false;
                }
                else
                {
                    if (falseOnNotFound) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Searches with validOnly false, so expired or untrusted certificates are still found. Any
        /// failure, including failure to open the store, returns false and leaves certificate null.
        /// </summary>
        public static bool TryGetCertificate(string thumbprint, string storeName, StoreLocation storeLocation, out X509Certificate2 certificate)
        {
            certificate = null;
            try
            {
                using (var store = new X509Store(storeName, storeLocation))
                {
                    store.Open(OpenFlags.ReadOnly);
                    var certificates = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
                    if (certificates.Count == 0)
                    {
                        return false;
                    }
                    else
                    {
                        // Only the first match is used; the copy keeps the stored certificate's
                        // private key link.
                        using (var storedCert = certificates[0])
                        {
                            certificate = new X509Certificate2(storedCert);
                            return true;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool TryGetCertificate(string thumbprint, StoreName storeName, StoreLocation storeLocation, out X509Certificate2 certificate)
        {
            certificate = null;
            try
            {
                using (var store = new X509Store(storeName, storeLocation))
                {
                    store.Open(OpenFlags.ReadOnly);
                    var certificates = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
                    if (certificates.Count == 0)
                    {
                        return false;
                    }
                    else
                    {
                        using (var storedCert = certificates[0])
                        {
                            certificate = new X509Certificate2(storedCert);
                            return true;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Bad base64, or bytes that don't parse as a certificate, yield false and a null cert. On
        /// success the caller owns the certificate.
        /// </summary>
        public static bool TryGetCertificateFromBase64String(string base64, out X509Certificate2 cert)
        {
            try
            {
                byte[] certBytes = Convert.FromBase64String(base64);
                X509Certificate2 result = new X509Certificate2(certBytes);
                cert = result;
                return true;
            }
            catch (Exception )
            {
                cert = null;
                return false;
            }
        }

        /// <summary>
        /// Tries three readings in order, accepting a decode only when it gives 20, 32 or 64 bytes:
        /// base64url, then standard base64, then the string itself as hex. Decoded results come
        /// back as uppercase hex without separators; hex input is returned unchanged. For example,
        /// a 40-character hex string base64-decodes to 30 bytes and is rejected. If the base64url
        /// pass also rejects it, it reaches the hex check, where 40 / 2 = 20 passes.
        /// </summary>
        public static string GetHexFromUnknownString(string str)
        {
            List<int> lengths = new List<int>() { 20, 32, 64 };
            try
            {
                var base64UrlDecoded = CommonUtil.Base64UrlDecode(str);
                if (!lengths.Contains(base64UrlDecoded.Length))
                    throw new Exception();
                return BitConverter.ToString(base64UrlDecoded).Replace("-", "");
            }
            catch (Exception ex)
            {
                try
                {
                    var base64Decoded = Convert.FromBase64String(str);
                    if (!lengths.Contains(base64Decoded.Length))
                        throw new Exception();
                    return BitConverter.ToString(base64Decoded).Replace("-", "");
                }
                catch (Exception e)
                {
                    // Last resort: when the string isn't hex of a fitting length, the method
                    // throws rather than returning null.
                    if (IsHexThumbprint(str) && lengths.Contains(str.Length / 2))
                        return str;
                    else
                        throw new Exception("String [" + str + " is not decodable to hex thumbprint]");
                }
            }
        }

        /// <summary>
        /// An empty sequence counts as hex; the caller's length check is what rejects it.
        /// </summary>
        private static bool IsHexThumbprint(IEnumerable<char> chars)
        {
            foreach (char c in chars)
            {
                if (!(c >= '0' && c <= '9'
                    || c >= 'a' && c <= 'f'
                    || c >= 'A' && c <= 'F'))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the encoded names byte for byte and checks no signature. Names that match but
        /// are encoded differently are not treated as self-signed.
        /// </summary>
        private static bool TestSelfSigned(X509Certificate2 certificate)
        {
            return certificate.SubjectName.RawData.SequenceEqual(certificate.IssuerName.RawData);
        }
    }
}
