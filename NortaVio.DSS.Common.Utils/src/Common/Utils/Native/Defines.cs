namespace NortaVio.DSS.Common.Utils.Native {
    /// <summary>
    /// Значения из wincrypt.h, которые передаются в функции crypt32 (<see cref="Methods"/>).
    /// </summary>
    internal static class Defines {
        internal const uint X509_ASN_ENCODING = 0x00000001;
        internal const uint PKCS_7_ASN_ENCODING = 0x00010000;
        internal const uint X509_CERT = 1;
        internal const uint X509_UNICODE_NAME = 20;
    }
}
