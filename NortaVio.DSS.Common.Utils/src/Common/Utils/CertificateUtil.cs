/*
 * Looks up certificates in the local machine's personal store by thumbprint and reads raw fields
 * of a certificate through CryptoAPI structures. GetCertificate scans the store itself and demands
 * exactly one match, while GetOperatorCertificate relies on the store's Find with validity
 * filtering and takes the first hit. The signature and unique ID readers copy native bytes into a
 * managed CryptBitBlob, so callers hold no pointers into native memory.
 */
namespace NortaVio.DSS.Common.Utils
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;

    using NortaVio.DSS.Common.Utils.Native;

    /// <summary>
    /// Вспомогательные методы для работы с X509 сертификатами
    /// </summary>
    public class CertificateUtil
    {
        /// <summary>
        /// Получение сертификата пользователя по его отпечатку.
        /// </summary>
        /// <param name="thumbprint">
        /// Отпечаток сертфиката х509.
        /// </param>
        /// <returns>
        /// Возвращает объект типа <see cref="X509Certificate2"/> 
        /// </returns>
        public static X509Certificate2 GetCertificate(string thumbprint)
        {
            var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            X509Certificate2Collection storeCertificates = null;

            store.Open(OpenFlags.ReadOnly);
            try
            {
                X509Certificate2 x509Certificate = null;
                storeCertificates = store.Certificates;
                foreach (var cert in storeCertificates)
                {
                    // The comparison ignores case, so a lowercase thumbprint matches the uppercase
                    // hex that Thumbprint returns.
                    if (!String.Equals(cert.Thumbprint, thumbprint, StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }

                    // A second match throws instead of silently picking one of the duplicates.
                    if (x509Certificate != null)
                    {
                        throw new ApplicationException(string.Format("There are multiple certificates for thumbprint '{0}'", thumbprint));
                    }

                    // The returned certificate is a separate object from the collection's entries,
                    // which the finally block resets.
                    x509Certificate = new X509Certificate2(cert);
                }

                if (x509Certificate == null)
                {
                    throw new ApplicationException(string.Format("No certificate was found for thumbprint '{0}'", thumbprint));
                }

                return x509Certificate;
            }
            finally
            {
                // storeCertificates stays null only if reading store.Certificates threw, so there
                // is nothing to reset.
                if (storeCertificates != null)
                {
                    for (var i = 0; i < storeCertificates.Count; i++)
                    {
                        storeCertificates[i].Reset();
                    }
                }

                store.Close();
            }
        }

        public static CryptBitBlob GetCertificateSignature(X509Certificate2 certificate)
        {
            uint dataSize = 0;
            // This is a two-call pattern. With a zero buffer the call only writes the required
            // size into dataSize, and the second call decodes into a buffer of that size. A
            // failure in either call becomes a Win32Exception built from the last error.
            if (!Methods.CryptDecodeObject(
                Defines.X509_ASN_ENCODING,
                Defines.X509_CERT,
                certificate.RawData,
                Convert.ToUInt32(certificate.RawData.Length),
                0,
                IntPtr.Zero,
                ref dataSize))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            using (var ptr = new HGlobalSafeHandle((int)dataSize))
            {
                if (!Methods.CryptDecodeObject(
                    Defines.X509_ASN_ENCODING,
                    Defines.X509_CERT,
                    certificate.RawData,
                    Convert.ToUInt32(certificate.RawData.Length),
                    0,
                    (IntPtr)ptr,
                    ref dataSize))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                // ReSharper disable once PossibleNullReferenceException
                var centCert = (CERT_SIGNED_CONTENT_INFO)Marshal.PtrToStructure((IntPtr)ptr, typeof(CERT_SIGNED_CONTENT_INFO));
                // The signature pointer refers into the HGlobal buffer, so the bytes must be
                // copied before the using block frees it.
                var bytes = new byte[centCert.Signature.cbData];
                Marshal.Copy(centCert.Signature.pbData, bytes, 0, (int)centCert.Signature.cbData);
                return new CryptBitBlob { pbData = bytes, UnUsedBits = (int)centCert.Signature.cUnusedBits };
            }
        }

        public static CryptBitBlob GetUniqueID(X509Certificate2 certificate, bool forIssuer = false)
        {
            // CERT_CONTEXT is read from the certificate's handle, and CERT_INFO is read through
            // its pCertInfo pointer. Both point into the certificate's native memory, so the
            // certificate must stay undisposed until the copy finishes.
            var certContext = (CERT_CONTEXT)Marshal.PtrToStructure(certificate.Handle, typeof(CERT_CONTEXT));

            var certInfo = (CERT_INFO)Marshal.PtrToStructure(certContext.pCertInfo, typeof(CERT_INFO));

            byte[] bytes = null;
            CRYPT_BIT_BLOB uniqueId;
            if (forIssuer)
            {
                uniqueId = certInfo.IssuerUniqueId;
            }
            else
            {
                uniqueId = certInfo.SubjectUniqueId;
            }

            // An absent unique ID has cbData 0 and yields null, not an empty blob.
            if (uniqueId.cbData == 0)
            {
                return null;
            }

            bytes = new byte[uniqueId.cbData];
            Marshal.Copy(uniqueId.pbData, bytes, 0, (int)uniqueId.cbData);
            return new CryptBitBlob { pbData = bytes, UnUsedBits = (int)uniqueId.cUnusedBits };
        }

        public static X509Certificate2 GetOperatorCertificate(string operatorCertThumbprint)
        {
            var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            // OpenExistingOnly fails if the store does not exist. Passing true to Find drops
            // invalid certificates, so an expired match also ends in the not-found exception.
            store.Open(OpenFlags.OpenExistingOnly);

            var result = store.Certificates.Find(X509FindType.FindByThumbprint, operatorCertThumbprint, true);
            store.Close();

            if (result.Count == 0)
            {
                throw new InvalidOperationException("Сертификат оператора не найден в хранилище Локального компьютера либо недействителен. Отпечаток " + operatorCertThumbprint);
            }

            // If the thumbprint matches several valid certificates, the first is returned without
            // complaint.
            return result[0];
        }

        /// <summary>
        /// UnUsedBits follows the ASN.1 BIT STRING rule and counts the trailing bits of the last
        /// byte in pbData that are not part of the value.
        /// </summary>
        public class CryptBitBlob
        {
            /// <summary>
            /// The unused bits
            /// </summary>
            public int UnUsedBits { get; set; }

            /// <summary>
            /// Signature raw bytes
            /// </summary>
            public byte[] pbData { get; set; }
        }
    }
}
