/*
 * Internal codes that tell recipient kinds apart, with zero reserved for Unknown.
 */
namespace NortaVio.DSS.Common.Cryptography.Pkcs
{
    internal enum RecipientSubType
    {
        /// <summary>
        /// Being zero, this is the value any default-initialized RecipientSubType field holds.
        /// </summary>
        Unknown                 = 0,
        Pkcs7KeyTransport       = 1,
        CmsKeyTransport         = 2,
        CertIdKeyAgreement      = 3,
        PublicKeyAgreement      = 4
    }
}
