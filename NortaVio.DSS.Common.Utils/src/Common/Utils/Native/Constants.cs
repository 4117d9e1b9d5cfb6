/*
 * Holds values for native interop calls: a join-status enumeration numbered 0 to 3 in declaration
 * order, certificate encoding flags, integer codes for certificate name, relative distinguished
 * name and OID calls, one encode error code and a zero success code.
 */
namespace NortaVio.DSS.Common.Utils.Native {
    internal class Constants {
        internal enum NetJoinStatus {
            NetSetupUnknownStatus = 0,
            NetSetupUnjoined,
            NetSetupWorkgroupName,
            NetSetupDomainName
        }

        /// <summary>
        /// These are flags combined with OR: X509_ASN_ENCODING | PKCS7_ASN_ENCODING gives
        /// 0x00010001.
        /// </summary>
        internal enum CertEncoding {
            X509_ASN_ENCODING = 0x00000001, PKCS7_ASN_ENCODING = 0x00010000
        }

        internal const int X509_UNICODE_NAME_VALUE = 24;

        internal const int X509_UNICODE_NAME = 20;
        internal const uint CERT_OID_NAME_STR = 2;
        internal const uint CERT_X500_NAME_STR = 3;
        internal const uint CERT_RDN_ANY_TYPE = 0;
        internal const uint CRYPT_OID_INFO_OID_KEY = 1;
        internal const uint CRYPT_OID_DISABLE_SEARCH_DS_FLAG = 0x80000000;
        internal const uint CRYPT_E_BAD_ENCODE = 0x80093002;
        /// <summary>
        /// With the mask below, an index stored from bit 22 upward is read as (value &gt;&gt; 22)
        /// &amp; 0x3FF, a 10-bit field; for example 0x00C00000 gives 3.
        /// </summary>
        internal const int CERT_UNICODE_RDN_ERR_INDEX_SHIFT = 22;
        internal const uint CERT_UNICODE_RDN_ERR_INDEX_MASK = 0x3FF;
        internal const int X509_CERT = 1;
        internal const int NERR_Success = 0;
    }
}
