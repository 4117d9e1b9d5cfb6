/*
 * Declares what the PKCS helpers need to work with crypt32 messages: a wrapper that owns an open
 * message handle, the signer-info and attribute layouts read from message parameters, and the
 * numeric parameter, control, flag and name-format codes. The handle wrapper closes the message
 * through NativeMethods.CryptMsgClose, so a message opened natively should be wrapped right away
 * to be closed exactly once.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

// Объявления для PkcsUtils: в System.Security они внутренние (CAPI), здесь - в той же открытой
// раскладке wincrypt.h.
namespace NortaVio.DSS.Common.Cryptography.Native
{
    /// <summary>Хэндл криптографического сообщения (HCRYPTMSG), закрывается CryptMsgClose.</summary>
    public sealed class SafeCryptMsgHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// The parameterless constructor lets the P/Invoke marshaler build the wrapper for a
        /// returned or out handle, and the wrapper owns that handle.
        /// </summary>
        public SafeCryptMsgHandle() : base(true)
        {
        }

        public SafeCryptMsgHandle(IntPtr handle, bool ownsHandle) : base(ownsHandle)
        {
            SetHandle(handle);
        }

        /// <summary>
        /// Runs at most once, and only for a handle the wrapper owns that is neither 0 nor -1.
        /// </summary>
        protected override bool ReleaseHandle()
        {
            return NativeMethods.CryptMsgClose(handle);
        }
    }

    /// <summary>CRYPT_ATTRIBUTE, в которой OID - указатель на строку ANSI.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct I_CRYPT_ATTRIBUTE
    {
        /// <summary>
        /// The OID stays a raw pointer, unlike the LPStr string in CRYPT_ATTRIBUTE, so it must be
        /// read with Marshal.PtrToStringAnsi. The two layouts are otherwise the same.
        /// </summary>
        public IntPtr pszObjId;
        public uint cValue;
        public IntPtr rgValue;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_CMS_SIGNER_INFO
    {
        public uint dwVersion;
        /// <summary>
        /// CERT_ID holds a union, so the offsets of all later fields depend on its padded size. The
        /// field order must therefore match wincrypt.h exactly.
        /// </summary>
        public CERT_ID SignerId;
        public CRYPT_ALGORITHM_IDENTIFIER HashAlgorithm;
        public CRYPT_ALGORITHM_IDENTIFIER HashEncryptionAlgorithm;
        public CRYPTOAPI_BLOB EncryptedHash;
        public CRYPT_ATTRIBUTES AuthAttrs;
        public CRYPT_ATTRIBUTES UnauthAttrs;
    }

    /// <summary>Издатель и серийный номер сертификата.</summary>
    public struct X509IssuerSerial
    {
        public string IssuerName { get; set; }
        public string SerialNumber { get; set; }
    }

    /// <summary>Параметры CryptMsgGetParam.</summary>
    public enum CMSG_TYPE : uint
    {
        /// <summary>
        /// Each value is set explicitly, so the order of the members does not matter.
        /// </summary>
        CMSG_CONTENT_PARAM = 2,
        CMSG_CERT_COUNT_PARAM = 11,
        CMSG_CERT_PARAM = 12,
        CMSG_INNER_CONTENT_TYPE_PARAM = 4,
        CMSG_ENVELOPE_ALGORITHM_PARAM = 15,
        CMSG_VERSION_PARAM = 30,
        CMSG_UNPROTECTED_ATTR_PARAM = 37,
        CMSG_CMS_SIGNER_INFO_PARAM = 39,
        CMSG_UNAUTH_ATTR_PARAM = 10
    }

    /// <summary>Кодировка сообщений и сертификатов.</summary>
    public enum CRYPT_ENCODING : uint
    {
        /// <summary>
        /// Combines both encodings: X509_ASN_ENCODING 0x1 OR PKCS_7_ASN_ENCODING 0x10000 gives
        /// 0x10001.
        /// </summary>
        ASN_ENCODING = 0x00010001
    }

    /// <summary>Команды CryptMsgControl.</summary>
    public enum CryptMsgControlType : uint
    {
        CMSG_CTRL_DEL_SIGNER = 7,
        CMSG_CTRL_ADD_CERT = 10
    }

    /// <summary>Флаги CryptMsgOpenToDecode.</summary>
    [Flags]
    public enum CryptMsgOpenToDecodeFlags : uint
    {
        CMSG_DETACHED_FLAG = 0x00000004
    }

    /// <summary>Тип строки и флаги CertNameToStr.</summary>
    [Flags]
    public enum CertNameStrTypeAndFlags : uint
    {
        /// <summary>
        /// A string type and a flag are OR-ed into one value. For example, 3 | 0x02000000 =
        /// 0x02000003 gives an X.500 string with its RDN order reversed.
        /// </summary>
        CERT_X500_NAME_STR = 3,
        CERT_NAME_STR_REVERSE_FLAG = 0x02000000
    }
}
