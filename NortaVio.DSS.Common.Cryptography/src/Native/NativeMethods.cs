/*
 * Thin P/Invoke layer over advapi32 CryptoAPI, crypt32 encoding, certificate and message
 * functions, and a few bcrypt release calls. Its helpers wrap the two-call pattern: the first call
 * with a null buffer reports the size, the second fills a buffer of that size. Unmanaged memory is
 * held in an HGlobalSafeHandle inside a using block, and results are copied into managed objects
 * before the block ends. Failures come back either as a Win32Exception built from
 * Marshal.GetLastWin32Error, which works because the imports set SetLastError, or as a false or
 * null result.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using NortaVio.DSS.Common.Utils.Native;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    /// <summary>
    /// Объявления функций advapi32, crypt32 и bcrypt, константы CryptoAPI и СКЗИ поставщика и
    /// вспомогательные методы поверх них.
    /// </summary>
    public static class NativeMethods
    {
        #region Константы

        public const uint PROV_RSA_FULL = 1;
        public const uint PROV_RSA_AES = 24;
        /// <summary>Типы ГОСТ-провайдеров СКЗИ поставщика.</summary>
        public const uint PROV_GOST_2001_DH = 75;
        /// <summary>
        /// These GOST type values also define NativeConstants.CryptProvType, so changing them
        /// changes that enum.
        /// </summary>
        public const uint PROV_GOST_2012_256 = 80;
        public const uint PROV_GOST_2012_512 = 81;

        /// <summary>
        /// Same value as NativeConstants.KeySpec.AT_KEYEXCHANGE.
        /// </summary>
        public const uint AT_KEYEXCHANGE = 1;
        /// <summary>
        /// Passed as dwFlags to CryptDeriveKey, so the password-derived key can itself be exported.
        /// </summary>
        public const uint EXPORTABLE = 0x00000001;
        public const uint KP_IV = 1;
        /// <summary>
        /// Same value as NativeConstants.KP_ALGID.
        /// </summary>
        public const uint KP_ALGID = 7;
        /// <summary>
        /// Blob types that ExportKey passes: SIMPLEBLOB for symmetric keys, PRIVATEKEYBLOB for key
        /// pairs.
        /// </summary>
        public const uint SIMPLEBLOB = 0x1;
        public const uint PRIVATEKEYBLOB = 0x7;

        /// <summary>Хэш ГОСТ Р 34.11-94 (СКЗИ поставщика).</summary>
        public const uint CALG_GR3411 = 0x801e;
        /// <summary>
        /// With CALG_GR3411, these pick the hash used by the three DeriveKeyFromPassword variants.
        /// </summary>
        public const uint CALG_GR3411_2012_256 = 0x8021;
        public const uint CALG_GR3411_2012_512 = 0x8022;
        /// <summary>Шифр ГОСТ 28147-89 (СКЗИ поставщика).</summary>
        public const uint CALG_G28147 = 0x661e;

        /// <summary>
        /// The only encoding ExportPublicKey and DecodeObjectSafe pass; EncodeObjectSafe(uint, ...)
        /// adds PKCS #7 to it.
        /// </summary>
        public const uint X509_ASN_ENCODING = 0x00000001;
        public const uint X509_CERTIFICATE_TEMPLATE = UnsafeNativeMethods.X509_CERTIFICATE_TEMPLATE;
        /// <summary>
        /// Passed as an ANSI string pointer for lpszStructType in
        /// DecodePrivateKeyUsagePeriodValidity.
        /// </summary>
        public const string szOID_PRIVATEKEY_USAGE_PERIOD = "2.5.29.16";

        /// <summary>
        /// Flags for CryptAcquireCertificatePrivateKey.
        /// </summary>
        public const uint CRYPT_ACQUIRE_USE_PROV_INFO_FLAG = 0x2;
        public const uint CRYPT_ACQUIRE_COMPARE_KEY_FLAG = 0x4;

        public const int ERROR_MORE_DATA = 234;

        #endregion

        #region advapi32

        /// <summary>
        /// The W entry point with CharSet.Unicode passes container and provider names as UTF-16,
        /// and the context comes back already in a safe handle.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "CryptAcquireContextW", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptAcquireContext(out SafeCryptProviderHandle phProv, string pszContainer, string pszProvider,
            uint dwProvType, uint dwFlags);

        /// <summary>
        /// Takes a raw IntPtr instead of a safe handle, as do CryptDestroyKey, CryptDestroyHash,
        /// CryptMsgClose, CertFreeCertificateContext and CertCloseStore.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptContextAddRef(SafeCryptProviderHandle hProv, IntPtr pdwReserved, uint dwFlags);

        /// <summary>
        /// The ref uint overload suits parameters whose value is a single DWORD. The IntPtr
        /// overload below serves size queries with IntPtr.Zero and unmanaged buffers, as in
        /// GetKeyLifeTime.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptGetProvParam(SafeCryptProviderHandle hProv, uint dwParam, ref uint pbData, ref uint pdwDataLen, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptGetProvParam(SafeCryptProviderHandle hProv, uint dwParam, IntPtr pbData, ref uint pdwDataLen, uint dwFlags);

        /// <summary>
        /// ChangeContainerPin uses the byte[] overload; SetKeyLifeTime uses the IntPtr one for a
        /// buffer that holds pointers.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptSetProvParam(SafeCryptProviderHandle hProv, uint dwParam, byte[] pbData, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptSetProvParam(SafeCryptProviderHandle hProv, uint dwParam, IntPtr pbData, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptGenKey(SafeCryptProviderHandle hProv, uint algid, uint dwFlags, out SafeCryptKeyHandle phKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptGetUserKey(SafeCryptProviderHandle hProv, uint dwKeySpec, out SafeCryptKeyHandle phUserKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptImportKey(SafeCryptProviderHandle hProv, byte[] pbData, uint dwDataLen, SafeCryptKeyHandle hPubKey,
            uint dwFlags, out SafeCryptKeyHandle phKey);

        /// <summary>
        /// A null pbData turns the call into a size query; ExportKey calls it twice.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptExportKey(SafeCryptKeyHandle hKey, SafeCryptKeyHandle hExpKey, uint dwBlobType, uint dwFlags,
            byte[] pbData, ref uint pdwDataLen);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptSetKeyParam(SafeCryptKeyHandle hKey, uint dwParam, byte[] pbData, uint dwFlags);

        /// <summary>
        /// The ref uint overload passes a scalar, such as an ALG_ID for KP_ALGID.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptSetKeyParam(SafeCryptKeyHandle hKey, uint dwParam, ref uint pbData, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptDuplicateKey(SafeCryptKeyHandle hKey, IntPtr pdwReserved, uint dwFlags, out SafeCryptKeyHandle phKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptDestroyKey(IntPtr hKey);

        /// <summary>
        /// hKey is an IntPtr; the helpers here pass IntPtr.Zero for an unkeyed hash.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptCreateHash(SafeCryptProviderHandle hProv, uint algid, IntPtr hKey, uint dwFlags, out SafeCryptHashHandle phHash);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptHashData(SafeCryptHashHandle hHash, byte[] pbData, uint dwDataLen, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptHashSessionKey(SafeCryptHashHandle hHash, SafeCryptKeyHandle hKey, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptDestroyHash(IntPtr hHash);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptDeriveKey(SafeCryptProviderHandle hProv, uint algid, SafeCryptHashHandle hBaseData, uint dwFlags,
            out SafeCryptKeyHandle phKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptGenRandom(SafeCryptProviderHandle hProv, uint dwLen, byte[] pbBuffer);

        #endregion

        #region crypt32

        /// <summary>
        /// lpszStructType is either a predefined numeric type id carried in the pointer value or a
        /// pointer to an ANSI OID string; both EncodeObjectSafe overloads feed it.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptEncodeObject(uint dwCertEncodingType, IntPtr lpszStructType, IntPtr pvStructInfo,
            byte[] pbEncoded, ref uint pcbEncoded);

        /// <summary>
        /// The uint overload takes numeric struct type ids, the IntPtr overload takes OID string
        /// pointers.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptDecodeObjectEx(uint dwCertEncodingType, uint lpszStructType, byte[] pbEncoded, uint cbEncoded,
            uint dwFlags, IntPtr pDecodePara, IntPtr pvStructInfo, ref uint pcbStructInfo);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptDecodeObjectEx(uint dwCertEncodingType, IntPtr lpszStructType, byte[] pbEncoded, uint cbEncoded,
            uint dwFlags, IntPtr pDecodePara, IntPtr pvStructInfo, ref uint pcbStructInfo);

        /// <summary>
        /// The IntPtr pbSignature overload allows a size query with IntPtr.Zero; the byte[] one
        /// receives the signature.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptSignCertificate(SafeCryptProviderHandle hCryptProv, uint dwKeySpec, uint dwCertEncodingType,
            byte[] pbEncodedToBeSigned, uint cbEncodedToBeSigned, ref CRYPT_ALGORITHM_IDENTIFIER pSignatureAlgorithm,
            IntPtr pvHashAuxInfo, IntPtr pbSignature, ref uint pcbSignature);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptSignCertificate(SafeCryptProviderHandle hCryptProv, uint dwKeySpec, uint dwCertEncodingType,
            byte[] pbEncodedToBeSigned, uint cbEncodedToBeSigned, ref CRYPT_ALGORITHM_IDENTIFIER pSignatureAlgorithm,
            IntPtr pvHashAuxInfo, byte[] pbSignature, ref uint pcbSignature);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptExportPublicKeyInfo(SafeCryptProviderHandle hCryptProv, uint dwKeySpec, uint dwCertEncodingType,
            IntPtr pInfo, ref uint pcbInfo);

        /// <summary>
        /// pfCallerFreeProv reports whether the caller must release the returned context; one
        /// overload returns it raw, the other in a safe handle.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptAcquireCertificatePrivateKey(IntPtr pCert, uint dwFlags, IntPtr pvReserved, out IntPtr phCryptProv,
            ref uint pdwKeySpec, [MarshalAs(UnmanagedType.Bool)] out bool pfCallerFreeProv);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptAcquireCertificatePrivateKey(IntPtr pCert, uint dwFlags, IntPtr pvReserved,
            out SafeCryptProviderHandle phCryptProv, ref uint pdwKeySpec, [MarshalAs(UnmanagedType.Bool)] out bool pfCallerFreeProv);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern SafeCertContextHandle CertCreateCertificateContext(uint dwCertEncodingType, byte[] pbCertEncoded, uint cbCertEncoded);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertDuplicateCertificateContext(IntPtr pCertContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CertFreeCertificateContext(IntPtr pCertContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CertCloseStore(IntPtr hCertStore, uint dwFlags);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern uint CertGetPublicKeyLength(uint dwCertEncodingType, IntPtr pPublicKey);

        /// <summary>
        /// csz is the capacity of psz in characters; CharSet.Unicode makes the text UTF-16.
        /// </summary>
        [DllImport("crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint CertNameToStr(uint dwCertEncodingType, ref CRYPTOAPI_BLOB pName, uint dwStrType, StringBuilder psz, uint csz);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern SafeCryptMsgHandle CryptMsgOpenToDecode(uint dwMsgEncodingType, uint dwFlags, uint dwMsgType,
            IntPtr hCryptProv, IntPtr pRecipientInfo, IntPtr pStreamInfo);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptMsgUpdate(SafeCryptMsgHandle hCryptMsg, byte[] pbData, uint cbData, [MarshalAs(UnmanagedType.Bool)] bool fFinal);

        /// <summary>
        /// The byte[] overload copies parameter data out; the IntPtr overload serves size queries
        /// and unmanaged buffers.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptMsgGetParam(SafeCryptMsgHandle hCryptMsg, uint dwParamType, uint dwIndex, byte[] pvData, ref uint pcbData);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptMsgGetParam(SafeCryptMsgHandle hCryptMsg, uint dwParamType, uint dwIndex, IntPtr pvData, ref uint pcbData);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptMsgControl(SafeCryptMsgHandle hCryptMsg, uint dwFlags, uint dwCtrlType, IntPtr pvCtrlPara);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptMsgControl(SafeCryptMsgHandle hCryptMsg, uint dwFlags, uint dwCtrlType, ref uint pvCtrlPara);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptMsgClose(IntPtr hCryptMsg);

        /// <summary>
        /// The key string is marshaled as ANSI, matching OID keys.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CryptFindOIDInfo(uint dwKeyType, [MarshalAs(UnmanagedType.LPStr)] string pvKey, uint dwGroupId);

        #endregion

        #region bcrypt

        /// <summary>
        /// These bcrypt functions return an NTSTATUS code instead of setting the last error, so the
        /// imports omit SetLastError.
        /// </summary>
        [DllImport("bcrypt.dll")]
        public static extern int BCryptCloseAlgorithmProvider(IntPtr hAlgorithm, uint dwFlags);

        [DllImport("bcrypt.dll")]
        public static extern int BCryptDestroyHash(IntPtr hHash);

        [DllImport("bcrypt.dll")]
        public static extern int BCryptDestroyKey(IntPtr hKey);

        #endregion

        #region Вспомогательные методы

        /// <summary>ALG_ID алгоритма по его OID или 0, если OID неизвестен.</summary>
        public static uint OidToAlgId(string oid)
        {
            // dwGroupId 0 searches every group. The returned pointer refers to crypt32's own
            // table, so nothing is freed here.
            IntPtr pInfo = CryptFindOIDInfo(1 /* CRYPT_OID_INFO_OID_KEY */, oid, 0);
            if (pInfo == IntPtr.Zero)
                return 0;
            // CRYPT_OID_INFO: cbSize, pszOID, pwszName, dwGroupId, затем ALG_ID.
            return (uint)Marshal.ReadInt32(pInfo, 4 * IntPtr.Size);
        }

        /// <summary>Структура T, прочитанная из начала буфера (указатели в ней - в этот же буфер).</summary>
        public static T ByteArrayToStructure<T>(byte[] data) where T : struct
        {
            // Pinning keeps the garbage collector from moving the array while PtrToStructure reads
            // it.
            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>Копирует cb байт из неуправляемой памяти.</summary>
        public static byte[] PtrToArray(IntPtr pb, uint cb)
        {
            var result = new byte[cb];
            // With cb 0 the pointer is never read, so IntPtr.Zero is accepted and an empty array
            // comes back.
            if (cb > 0)
                Marshal.Copy(pb, result, 0, (int)cb);
            return result;
        }

        /// <summary>Строка ANSI (например, OID) в неуправляемой памяти.</summary>
        public static HGlobalSafeHandle StringToAnsiPtr(string value)
        {
            // The caller owns the returned handle and disposes it, as
            // DecodePrivateKeyUsagePeriodValidity does with using.
            return new HGlobalSafeHandle(Marshal.StringToHGlobalAnsi(value));
        }

        /// <summary>Дубликат контекста сертификата, который освобождается вместе с хэндлом.</summary>
        public static SafeCertContextHandle CertDuplicateCertificateContextSafe(IntPtr pCertContext)
        {
            // CertDuplicateCertificateContext adds a reference to the same context, so the new
            // handle owns that extra reference while the caller keeps its own.
            return new SafeCertContextHandle(CertDuplicateCertificateContext(pCertContext));
        }

        /// <summary>Кодирует структуру типа lpszStructType (X509_ASN_ENCODING | PKCS_7_ASN_ENCODING).</summary>
        public static bool EncodeObjectSafe(uint lpszStructType, IntPtr pvStructInfo, out byte[] encoded)
        {
            // The numeric type id travels as the pointer value, which is how CryptEncodeObject
            // tells predefined types from OID strings.
            return EncodeObjectSafe(new IntPtr(lpszStructType), pvStructInfo,
                X509_ASN_ENCODING | UnsafeNativeMethods.PKCS_7_ASN_ENCODING, out encoded);
        }

        /// <summary>Кодирует структуру, тип которой задан OID-строкой или номером в lpszStructType.</summary>
        public static bool EncodeObjectSafe(IntPtr lpszStructType, IntPtr pvStructInfo, uint encodingType, out byte[] encoded)
        {
            encoded = null;
            uint cb = 0;
            // Either call failing returns false with encoded still null; Marshal.GetLastWin32Error
            // then holds that call's code.
            if (!CryptEncodeObject(encodingType, lpszStructType, pvStructInfo, null, ref cb))
                return false;
            var buffer = new byte[cb];
            if (!CryptEncodeObject(encodingType, lpszStructType, pvStructInfo, buffer, ref cb))
                return false;
            // The second call may report fewer bytes than the size query did, so the buffer is
            // trimmed to the final count.
            Array.Resize(ref buffer, (int)cb);
            encoded = buffer;
            return true;
        }

        /// <summary>Декодирует encoded в структуру типа lpszStructType в неуправляемой памяти.</summary>
        public static bool DecodeObjectSafe(uint lpszStructType, byte[] encoded, out HGlobalSafeHandle decoded, out uint decodedSize)
        {
            return DecodeObjectSafe(new IntPtr(lpszStructType), encoded, out decoded, out decodedSize);
        }

        private static bool DecodeObjectSafe(IntPtr lpszStructType, byte[] encoded, out HGlobalSafeHandle decoded, out uint decodedSize)
        {
            // The out parameters are set first, so every false return still leaves an empty handle
            // that is safe to dispose.
            decoded = HGlobalSafeHandle.InvalidHandle;
            decodedSize = 0;
            if (!CryptDecodeObjectEx(X509_ASN_ENCODING, lpszStructType, encoded, (uint)encoded.Length, 0, IntPtr.Zero, IntPtr.Zero, ref decodedSize))
                return false;
            // Sized from the first call's report; after a successful second call, decodedSize
            // holds the bytes actually used.
            var buffer = new HGlobalSafeHandle((int)decodedSize);
            if (!CryptDecodeObjectEx(X509_ASN_ENCODING, lpszStructType, encoded, (uint)encoded.Length, 0, IntPtr.Zero, buffer, ref decodedSize))
            {
                // Marshal.GetLastWin32Error keeps the code saved after CryptDecodeObjectEx.
                buffer.Dispose();
                return false;
            }
            decoded = buffer;
            return true;
        }

        /// <summary>Разбирает значение расширения szOID_PRIVATEKEY_USAGE_PERIOD.</summary>
        public static PrivateKeyUsagePeriod DecodePrivateKeyUsagePeriodValidity(byte[] rawData, uint cbData)
        {
            // Only the first cbData bytes of rawData are decoded; a cbData larger than
            // rawData.Length makes Array.Copy throw.
            var data = new byte[cbData];
            Array.Copy(rawData, data, cbData);
            using (var oid = StringToAnsiPtr(szOID_PRIVATEKEY_USAGE_PERIOD))
            {
                // The OID pointer takes the place of a numeric struct type, which is why the
                // IntPtr overload is used.
                if (!DecodeObjectSafe((IntPtr)oid, data, out var decoded, out _))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                using (decoded)
                {
                    // Built inside the using block because CryptDecodeObjectEx puts the values the
                    // structure points to in the same buffer.
                    return new PrivateKeyUsagePeriod(Marshal.PtrToStructure<CERT_PRIVATEKEY_USAGE_PERIOD>(decoded));
                }
            }
        }

        /// <summary>
        /// Период использования закрытого ключа контейнера или null, если СКЗИ его не хранит.
        /// </summary>
        public static PrivateKeyUsagePeriod GetKeyLifeTime(SafeCryptProviderHandle hProv)
        {
            uint cb = 0;
            // A failed size query and a zero size both return null, so a provider that doesn't
            // support this parameter looks the same as one with no stored period; TestProvider
            // treats null as a pass.
            if (!CryptGetProvParam(hProv, (uint)NativeConstants.CryptParametersTypes.PP_KEY_PERIOD, IntPtr.Zero, ref cb, 0) || cb == 0)
                return null;
            using (var buffer = new HGlobalSafeHandle((int)cb))
            {
                // A failure in the second call also gives null rather than an exception.
                if (!CryptGetProvParam(hProv, (uint)NativeConstants.CryptParametersTypes.PP_KEY_PERIOD, buffer, ref cb, 0))
                    return null;
                // Built while the buffer is still allocated, since the structure's NotBefore and
                // NotAfter point into it.
                return new PrivateKeyUsagePeriod(Marshal.PtrToStructure<CERT_PRIVATEKEY_USAGE_PERIOD>(buffer));
            }
        }

        /// <summary>Задаёт период использования закрытого ключа контейнера.</summary>
        public static void SetKeyLifeTime(SafeCryptProviderHandle hProv, DateTime notBefore, DateTime notAfter)
        {
            // One allocation holds the structure followed by two 8-byte FILETIME slots that its
            // pointers refer to, so a single dispose frees all of it.
            int periodSize = Marshal.SizeOf<CERT_PRIVATEKEY_USAGE_PERIOD>();
            using (var buffer = new HGlobalSafeHandle(periodSize + 2 * sizeof(long)))
            {
                // pNotBefore sits right after the structure and pNotAfter eight bytes later; with
                // a 16-byte structure they would sit at offsets 16 and 24 of a 32-byte buffer.
                IntPtr pNotBefore = (IntPtr)buffer + periodSize;
                IntPtr pNotAfter = pNotBefore + sizeof(long);
                // ToFileTime converts the DateTime to a UTC FILETIME tick count.
                Marshal.WriteInt64(pNotBefore, notBefore.ToFileTime());
                Marshal.WriteInt64(pNotAfter, notAfter.ToFileTime());
                // fDeleteOld is false because the buffer is fresh and holds no earlier structure
                // to free.
                Marshal.StructureToPtr(new CERT_PRIVATEKEY_USAGE_PERIOD { NotBefore = pNotBefore, NotAfter = pNotAfter }, buffer, false);
                if (!CryptSetProvParam(hProv, (uint)NativeConstants.CryptParametersTypes.PP_KEY_PERIOD, (IntPtr)buffer, 0))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>Задаёт контейнеру новый пин-код; при ошибке бросает Win32Exception.</summary>
        public static void ChangeContainerPin(SafeCryptProviderHandle hProv, string pin)
        {
            // The PIN is sent as NUL-terminated UTF-8. "1234" becomes five bytes, and a null PIN
            // becomes an empty string, so only the single zero byte is sent.
            byte[] data = Encoding.UTF8.GetBytes((pin ?? string.Empty) + "\0");
            if (!CryptSetProvParam(hProv, (uint)NativeConstants.CryptParametersTypes.PP_CHANGE_PIN, data, 0))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// Each variant only picks the hash algorithm; derivation is the same for all three.
        /// </summary>
        public static void DeriveKeyFromPasswordGost2001(SafeCryptProviderHandle hProv, string password, byte[] salt, out SafeCryptKeyHandle hKey)
        {
            DeriveKeyFromPassword(hProv, CALG_GR3411, password, salt, out hKey);
        }

        public static void DeriveKeyFromPasswordGost2012_256(SafeCryptProviderHandle hProv, string password, byte[] salt, out SafeCryptKeyHandle hKey)
        {
            DeriveKeyFromPassword(hProv, CALG_GR3411_2012_256, password, salt, out hKey);
        }

        public static void DeriveKeyFromPasswordGost2012_512(SafeCryptProviderHandle hProv, string password, byte[] salt, out SafeCryptKeyHandle hKey)
        {
            DeriveKeyFromPassword(hProv, CALG_GR3411_2012_512, password, salt, out hKey);
        }

        /// <summary>Ключ ГОСТ 28147-89 из хэша соли и пароля (UTF-16).</summary>
        private static void DeriveKeyFromPassword(SafeCryptProviderHandle hProv, uint hashAlg, string password, byte[] salt, out SafeCryptKeyHandle hKey)
        {
            // The hash is created without a key, and the using block disposes it whatever the
            // outcome.
            if (!CryptCreateHash(hProv, hashAlg, IntPtr.Zero, 0, out SafeCryptHashHandle hHash))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            using (hHash)
            {
                // Order matters: salt first, then the password as UTF-16. "ab" adds four bytes
                // after the salt, and a null password adds none. salt must not be null, since its
                // Length is read.
                byte[] pwd = Encoding.Unicode.GetBytes(password ?? string.Empty);
                // Short-circuit evaluation stops at the first failing call, so the last error
                // belongs to that call.
                if (!CryptHashData(hHash, salt, (uint)salt.Length, 0) ||
                    !CryptHashData(hHash, pwd, (uint)pwd.Length, 0) ||
                    !CryptDeriveKey(hProv, CALG_G28147, hHash, EXPORTABLE, out hKey))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>PRIVATEKEYBLOB ключа hKey, зашифрованный на hExpKey.</summary>
        public static byte[] CryptExportPrivateKey(SafeCryptKeyHandle hKey, SafeCryptKeyHandle hExpKey)
        {
            return ExportKey(hKey, hExpKey, PRIVATEKEYBLOB);
        }

        /// <summary>SIMPLEBLOB симметричного ключа hKey, зашифрованный на hExpKey.</summary>
        public static byte[] CryptExportSymmetricKey(SafeCryptKeyHandle hKey, SafeCryptKeyHandle hExpKey)
        {
            return ExportKey(hKey, hExpKey, SIMPLEBLOB);
        }

        private static byte[] ExportKey(SafeCryptKeyHandle hKey, SafeCryptKeyHandle hExpKey, uint blobType)
        {
            uint cb = 0;
            // A size query with a null buffer; unlike EncodeObjectSafe, both calls throw
            // Win32Exception rather than return false.
            if (!CryptExportKey(hKey, hExpKey, blobType, 0, null, ref cb))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            var blob = new byte[cb];
            if (!CryptExportKey(hKey, hExpKey, blobType, 0, blob, ref cb))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            // Trims the blob to the length the second call reports.
            Array.Resize(ref blob, (int)cb);
            return blob;
        }

        /// <summary>Открытый ключ пары keySpec из контейнера.</summary>
        public static PublicKey ExportPublicKey(SafeCryptProviderHandle hProv, uint keySpec)
        {
            uint cb = 0;
            // Size query with IntPtr.Zero, followed by the fill into a buffer of that size.
            if (!CryptExportPublicKeyInfo(hProv, keySpec, X509_ASN_ENCODING, IntPtr.Zero, ref cb))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            using (var buffer = new HGlobalSafeHandle((int)cb))
            {
                if (!CryptExportPublicKeyInfo(hProv, keySpec, X509_ASN_ENCODING, buffer, ref cb))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                // The structure's OID string and data pointers refer into the buffer, so the
                // parameters and key bits are copied into managed arrays before the buffer is
                // freed, and the returned PublicKey doesn't depend on it.
                var info = Marshal.PtrToStructure<CERT_PUBLIC_KEY_INFO>(buffer);
                string oid = info.Algorithm.pszObjId;
                return new PublicKey(new Oid(oid),
                    new AsnEncodedData(oid, PtrToArray(info.Algorithm.Parameters.pbData, info.Algorithm.Parameters.cbData)),
                    new AsnEncodedData(oid, PtrToArray(info.PublicKey.pbData, info.PublicKey.cbData)));
            }
        }

        #endregion
    }
}
