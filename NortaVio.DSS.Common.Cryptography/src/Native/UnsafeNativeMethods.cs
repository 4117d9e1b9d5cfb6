namespace NortaVio.DSS.Common.Cryptography.Native
{
    /// <summary>
    /// Кодировки и типы структур crypt32 (wincrypt.h).
    /// </summary>
    public static class UnsafeNativeMethods
    {
        public const uint X509_ASN_ENCODING = 0x00000001;
        public const uint PKCS_7_ASN_ENCODING = 0x00010000;
        /// <summary>lpszStructType для CERT_TEMPLATE_EXT.</summary>
        public const uint X509_CERTIFICATE_TEMPLATE = 64;
    }
}
