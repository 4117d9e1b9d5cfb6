/*
 * Mirrors the wincrypt.h structures used for signing, enveloping, certificate, request and
 * template data, so P/Invoke can pass them to crypt32 or read them back with
 * Marshal.PtrToStructure. Nested structures are embedded by value, while arrays and referenced
 * data are raw IntPtr fields paired with counts. The caller allocates and frees that unmanaged
 * memory and must keep it alive for the whole native call. OIDs marshal as ANSI strings, and the
 * enrollment pair marshals as UTF-16.
 */
using System;
using System.Runtime.InteropServices;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

// Структуры wincrypt.h (Windows SDK) в их открытой раскладке.
namespace NortaVio.DSS.Common.Cryptography.Native
{
    /// <summary>
    /// cbData gives the number of bytes at pbData. The blob only points at memory it does not own.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPTOAPI_BLOB
    {
        public uint cbData;
        public IntPtr pbData;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_BIT_BLOB
    {
        public uint cbData;
        public IntPtr pbData;
        /// <summary>
        /// Counts the unused low bits of the last byte. For example, 9 significant bits in 2 bytes
        /// gives cUnusedBits 7.
        /// </summary>
        public uint cUnusedBits;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_ALGORITHM_IDENTIFIER
    {
        /// <summary>
        /// As LPStr, the OID becomes an ANSI copy when marshaled in, and is copied into a managed
        /// string when the struct is read back.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)] public string pszObjId;
        public CRYPTOAPI_BLOB Parameters;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_ATTRIBUTE
    {
        [MarshalAs(UnmanagedType.LPStr)] public string pszObjId;
        public uint cValue;
        /// <summary>
        /// Points to cValue consecutive CRYPTOAPI_BLOB entries, each holding one encoded value.
        /// </summary>
        public IntPtr rgValue;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_ATTRIBUTES
    {
        public uint cAttr;
        /// <summary>
        /// Points to cAttr consecutive CRYPT_ATTRIBUTE entries. Entry i starts at rgAttr + i *
        /// Marshal.SizeOf of that struct.
        /// </summary>
        public IntPtr rgAttr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_ATTRIBUTE_TYPE_VALUE
    {
        [MarshalAs(UnmanagedType.LPStr)] public string pszObjId;
        public CRYPTOAPI_BLOB Value;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_SIGN_MESSAGE_PARA
    {
        /// <summary>
        /// cbSize should be Marshal.SizeOf of this struct, which includes the trailing
        /// hash-encryption fields. Each rg pointer is paired with the count just before it.
        /// </summary>
        public int cbSize;
        public int dwMsgEncodingType;
        public IntPtr pSigningCert;
        public CRYPT_ALGORITHM_IDENTIFIER HashAlgorithm;
        public IntPtr pvHashAuxInfo;
        public int cMsgCert;
        public IntPtr rgpMsgCert;
        public int cMsgCrl;
        public IntPtr rgpMsgCrl;
        public int cAuthAttr;
        public IntPtr rgAuthAttr;
        public int cUnauthAttr;
        public IntPtr rgUnauthAttr;
        public int dwFlags;
        public int dwInnerContentType;
        public CRYPT_ALGORITHM_IDENTIFIER HashEncryptionAlgorithm;
        public IntPtr pvHashEncryptionAuxInfo;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CRYPT_ENROLLMENT_NAME_VALUE_PAIR
    {
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszName;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszValue;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_EXTENSION
    {
        [MarshalAs(UnmanagedType.LPStr)] public string pszObjId;
        /// <summary>
        /// A four-byte Win32 BOOL, where any nonzero value means critical.
        /// </summary>
        public int fCritical;
        public CRYPTOAPI_BLOB Value;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_EXTENSIONS
    {
        public uint cExtension;
        public IntPtr rgExtension;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_ISSUER_SERIAL_NUMBER
    {
        /// <summary>
        /// Both blobs hold raw encoded bytes, not the text used in X509IssuerSerial.
        /// </summary>
        public CRYPTOAPI_BLOB Issuer;
        public CRYPTOAPI_BLOB SerialNumber;
    }

    /// <summary>Объединение в CERT_ID: поле выбирается по dwIdChoice.</summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct CERT_ID_VALUE
    {
        /// <summary>
        /// All three members share offset 0, so the union is as large as its largest member, the
        /// two-blob issuer/serial pair. Only the member chosen by the enclosing dwIdChoice holds
        /// meaningful data.
        /// </summary>
        [FieldOffset(0)] public CERT_ISSUER_SERIAL_NUMBER IssuerSerialNumber;
        [FieldOffset(0)] public CRYPTOAPI_BLOB KeyId;
        [FieldOffset(0)] public CRYPTOAPI_BLOB HashId;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_ID
    {
        public uint dwIdChoice;
        /// <summary>
        /// Sequential layout aligns the union to pointer size, so on 64-bit there are 4 padding
        /// bytes after dwIdChoice.
        /// </summary>
        public CERT_ID_VALUE Value;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_PUBLIC_KEY_INFO
    {
        public CRYPT_ALGORITHM_IDENTIFIER Algorithm;
        public CRYPT_BIT_BLOB PublicKey;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_INFO
    {
        public uint dwVersion;
        public CRYPTOAPI_BLOB SerialNumber;
        public CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
        public CRYPTOAPI_BLOB Issuer;
        /// <summary>
        /// The ComTypes FILETIME is two 32-bit halves, matching the native layout without extra
        /// padding.
        /// </summary>
        public FILETIME NotBefore;
        public FILETIME NotAfter;
        public CRYPTOAPI_BLOB Subject;
        public CERT_PUBLIC_KEY_INFO SubjectPublicKeyInfo;
        public CRYPT_BIT_BLOB IssuerUniqueId;
        public CRYPT_BIT_BLOB SubjectUniqueId;
        public uint cExtension;
        /// <summary>
        /// Points to cExtension consecutive CERT_EXTENSION entries.
        /// </summary>
        public IntPtr rgExtension;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_CONTEXT
    {
        public uint dwCertEncodingType;
        public IntPtr pbCertEncoded;
        public uint cbCertEncoded;
        /// <summary>
        /// Points to a CERT_INFO that must be read with Marshal.PtrToStructure. The context owns
        /// that memory.
        /// </summary>
        public IntPtr pCertInfo;
        public IntPtr hCertStore;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_REQUEST_INFO
    {
        public uint dwVersion;
        public CRYPTOAPI_BLOB Subject;
        public CERT_PUBLIC_KEY_INFO SubjectPublicKeyInfo;
        public uint cAttribute;
        public IntPtr rgAttribute;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_SIGNED_CONTENT_INFO
    {
        public CRYPTOAPI_BLOB ToBeSigned;
        public CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
        public CRYPT_BIT_BLOB Signature;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_TEMPLATE_EXT
    {
        [MarshalAs(UnmanagedType.LPStr)] public string pszObjId;
        public uint dwMajorVersion;
        /// <summary>
        /// The default bool marshaling is a four-byte Win32 BOOL, which keeps dwMinorVersion at the
        /// native offset. dwMinorVersion is meaningful only when this is true.
        /// </summary>
        public bool fMinorVersion;
        public uint dwMinorVersion;
    }

    /// <summary>Поля указывают на FILETIME; нулевой указатель означает, что дата не задана.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_PRIVATEKEY_USAGE_PERIOD
    {
        /// <summary>
        /// Read each date with Marshal.PtrToStructure into FILETIME, but only when the pointer is
        /// nonzero.
        /// </summary>
        public IntPtr NotBefore;
        public IntPtr NotAfter;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_SIGNED_ENCODE_INFO
    {
        public int cbSize;
        public uint cSigners;
        /// <summary>
        /// Points to cSigners consecutive CMSG_SIGNER_ENCODE_INFO entries. The encoded cert, CRL
        /// and attribute-cert arrays hold CRYPTOAPI_BLOB entries.
        /// </summary>
        public IntPtr rgSigners;
        public int cCertEncoded;
        public IntPtr rgCertEncoded;
        public int cCrlEncoded;
        public IntPtr rgCrlEncoded;
        public int cAttrCertEncoded;
        public IntPtr rgAttrCertEncoded;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_SIGNER_ENCODE_INFO
    {
        public int cbSize;
        public IntPtr pCertInfo;
        /// <summary>
        /// A raw provider handle rather than SafeCryptProviderHandle, so the owning safe handle
        /// must stay alive until encoding finishes.
        /// </summary>
        public IntPtr hCryptProv;
        public uint dwKeySpec;
        public CRYPT_ALGORITHM_IDENTIFIER HashAlgorithm;
        public IntPtr pvHashAuxInfo;
        public int cAuthAttr;
        public IntPtr rgAuthAttr;
        public int cUnauthAttr;
        public IntPtr rgUnauthAttr;
        /// <summary>
        /// SignerId and the hash-encryption fields that follow it are counted in cbSize, so cbSize
        /// must cover the whole struct for them to be seen.
        /// </summary>
        public CERT_ID SignerId;
        public CRYPT_ALGORITHM_IDENTIFIER HashEncryptionAlgorithm;
        public IntPtr pvHashEncryptionAuxInfo;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_ENVELOPED_ENCODE_INFO
    {
        public uint cbSize;
        public IntPtr hCryptProv;
        public CRYPT_ALGORITHM_IDENTIFIER ContentEncryptionAlgorithm;
        public IntPtr pvEncryptionAuxInfo;
        public uint cRecipients;
        /// <summary>
        /// cRecipients counts the entries of whichever recipient array is set. rgpRecipients holds
        /// CERT_INFO pointers, and rgCmsRecipients holds CMSG_RECIPIENT_ENCODE_INFO entries.
        /// </summary>
        public IntPtr rgpRecipients;
        public IntPtr rgCmsRecipients;
        public uint cCertEncoded;
        public IntPtr rgCertEncoded;
        public uint cCrlEncoded;
        public IntPtr rgCrlEncoded;
        public uint cAttrCertEncoded;
        public IntPtr rgAttrCertEncoded;
        public uint cUnprotectedAttr;
        public IntPtr rgUnprotectedAttr;
    }

    /// <summary>pRecipientInfo указывает на KEY_TRANS или KEY_AGREE структуру по dwRecipientChoice.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_RECIPIENT_ENCODE_INFO
    {
        public uint dwRecipientChoice;
        /// <summary>
        /// With dwRecipientChoice 1 this points to CMSG_KEY_TRANS_RECIPIENT_ENCODE_INFO, and with 2
        /// to the key-agree structure.
        /// </summary>
        public IntPtr pRecipientInfo;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_KEY_TRANS_RECIPIENT_ENCODE_INFO
    {
        public uint cbSize;
        public CRYPT_ALGORITHM_IDENTIFIER KeyEncryptionAlgorithm;
        public IntPtr pvKeyEncryptionAuxInfo;
        public IntPtr hCryptProv;
        /// <summary>
        /// Holds the recipient's public key bits, and RecipientId names the recipient's
        /// certificate.
        /// </summary>
        public CRYPT_BIT_BLOB RecipientPublicKey;
        public CERT_ID RecipientId;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO
    {
        public uint cbSize;
        public CRYPT_ALGORITHM_IDENTIFIER KeyEncryptionAlgorithm;
        public IntPtr pvKeyEncryptionAuxInfo;
        public CRYPT_ALGORITHM_IDENTIFIER KeyWrapAlgorithm;
        public IntPtr pvKeyWrapAuxInfo;
        public IntPtr hCryptProv;
        public uint dwKeySpec;
        public uint dwKeyChoice;
        /// <summary>
        /// One pointer standing for two cases. With dwKeyChoice 1 it points to the ephemeral key's
        /// CRYPT_ALGORITHM_IDENTIFIER, and with 2 to the sender's CERT_ID.
        /// </summary>
        public IntPtr pEphemeralAlgorithmOrSenderId;
        public CRYPTOAPI_BLOB UserKeyingMaterial;
        public uint cRecipientEncryptedKeys;
        /// <summary>
        /// An array of cRecipientEncryptedKeys pointers, each to a
        /// CMSG_RECIPIENT_ENCRYPTED_KEY_ENCODE_INFO.
        /// </summary>
        public IntPtr rgpRecipientEncryptedKeys;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_RECIPIENT_ENCRYPTED_KEY_ENCODE_INFO
    {
        public uint cbSize;
        public CRYPT_BIT_BLOB RecipientPublicKey;
        public CERT_ID RecipientId;
        public FILETIME Date;
        /// <summary>
        /// Zero when there is no additional attribute.
        /// </summary>
        public IntPtr pOtherAttr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_CTRL_KEY_AGREE_DECRYPT_PARA
    {
        public uint cbSize;
        public IntPtr hCryptProv;
        public uint dwKeySpec;
        /// <summary>
        /// Points to the key-agree recipient info of the message being decrypted.
        /// </summary>
        public IntPtr pKeyAgree;
        public uint dwRecipientIndex;
        /// <summary>
        /// dwRecipientIndex picks the recipient info, and this index picks the encrypted key inside
        /// it.
        /// </summary>
        public uint dwRecipientEncryptedKeyIndex;
        public CRYPT_BIT_BLOB OriginatorPublicKey;
    }

    /// <summary>dwRecipientChoice в CMSG_RECIPIENT_ENCODE_INFO.</summary>
    public enum RecipientChoice : uint
    {
        /// <summary>
        /// Matches the union cases named in CMSG_RECIPIENT_ENCODE_INFO.pRecipientInfo.
        /// </summary>
        CMSG_KEY_TRANS_RECIPIENT = 1,
        CMSG_KEY_AGREE_RECIPIENT = 2
    }

    /// <summary>dwKeyChoice в CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO.</summary>
    public enum KeyAgreeChoice : uint
    {
        CMSG_KEY_AGREE_EPHEMERAL_KEY_CHOICE = 1,
        /// <summary>
        /// With this choice, pEphemeralAlgorithmOrSenderId points to a sender CERT_ID.
        /// </summary>
        CMSG_KEY_AGREE_STATIC_KEY_CHOICE = 2
    }
}
