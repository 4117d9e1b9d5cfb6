/*
 * Declares sequential-layout copies of the wincrypt.h structures exchanged with the crypt32
 * imports, so field order and field types must stay exactly as written for marshaling to line up
 * with native memory. Pointer-valued fields are kept as IntPtr, so the marshaler does not follow
 * them. String fields are marshaled as ANSI or UTF-16 according to their attributes.
 */
namespace NortaVio.DSS.Common.Utils.Native {
    using System;
    using System.Runtime.InteropServices;
    using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

    // Структуры wincrypt.h (Windows SDK) в их открытой раскладке; только те, что нужны этой сборке.

    [StructLayout(LayoutKind.Sequential)]
    internal struct CRYPTOAPI_BLOB {
        /// <summary>
        /// cbData is a count of bytes, not of elements.
        /// </summary>
        public uint cbData;
        public IntPtr pbData;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CRYPT_BIT_BLOB {
        public uint cbData;
        public IntPtr pbData;
        /// <summary>
        /// cUnusedBits counts the unused bits in the last byte, so the bit length is cbData * 8 -
        /// cUnusedBits; for example, 256 bytes with 0 unused bits give 2048 bits.
        /// </summary>
        public uint cUnusedBits;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CRYPT_ALGORITHM_IDENTIFIER {
        [MarshalAs(UnmanagedType.LPStr)] public string pszObjId;
        public CRYPTOAPI_BLOB Parameters;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CERT_PUBLIC_KEY_INFO {
        public CRYPT_ALGORITHM_IDENTIFIER Algorithm;
        public CRYPT_BIT_BLOB PublicKey;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CERT_SIGNED_CONTENT_INFO {
        public CRYPTOAPI_BLOB ToBeSigned;
        public CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
        public CRYPT_BIT_BLOB Signature;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CERT_CONTEXT {
        public uint dwCertEncodingType;
        public IntPtr pbCertEncoded;
        public uint cbCertEncoded;
        /// <summary>
        /// pCertInfo points to the CERT_INFO belonging to this certificate context.
        /// </summary>
        public IntPtr pCertInfo;
        public IntPtr hCertStore;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CERT_INFO {
        public uint dwVersion;
        public CRYPTOAPI_BLOB SerialNumber;
        public CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
        public CRYPTOAPI_BLOB Issuer;
        public FILETIME NotBefore;
        public FILETIME NotAfter;
        public CRYPTOAPI_BLOB Subject;
        public CERT_PUBLIC_KEY_INFO SubjectPublicKeyInfo;
        public CRYPT_BIT_BLOB IssuerUniqueId;
        public CRYPT_BIT_BLOB SubjectUniqueId;
        /// <summary>
        /// cExtension is the number of entries in the array that rgExtension points to.
        /// </summary>
        public uint cExtension;
        public IntPtr rgExtension;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CERT_NAME_INFO {
        /// <summary>
        /// cRDN counts the CERT_RDN entries at rgRDN, and each CERT_RDN in turn counts its
        /// CERT_RDN_ATTR entries at rgRDNAttr, so an encoded name is two levels of native arrays.
        /// </summary>
        public uint cRDN;
        public IntPtr rgRDN;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CERT_RDN {
        public uint cRDNAttr;
        public IntPtr rgRDNAttr;
    }

    /// <summary>
    /// CERT_RDN_VALUE_BLOB для X509_UNICODE_NAME: pbData указывает на строку UTF-16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct CERT_RDN_VALUE_BLOB {
        public uint cbData;
        /// <summary>
        /// pbData is marshaled as a UTF-16 string pointer, so cbData is not derived from it and has
        /// to be set on its own.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)] public string pbData;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CERT_RDN_ATTR {
        [MarshalAs(UnmanagedType.LPStr)] public string pszObjId;
        public uint dwValueType;
        public CERT_RDN_VALUE_BLOB Value;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CRYPT_OID_INFO {
        public uint cbSize;
        [MarshalAs(UnmanagedType.LPStr)] public string pszOID;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszName;
        public uint dwGroupId;
        public uint dwValue;
        public CRYPTOAPI_BLOB ExtraInfo;
    }
}
