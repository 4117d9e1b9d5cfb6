using NortaVio.DSS.Common.Cryptography.Native;

namespace NortaVio.DSS.Common.Cryptography.Pkcs
{
    /// <summary>
    /// Информация для подписи сертификата.
    /// </summary>
    public class CertSignedContentInfo
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="pSignedContentInfo">Параметры подписи.</param>
        public CertSignedContentInfo(CERT_SIGNED_CONTENT_INFO pSignedContentInfo)
        {
            // Each native structure part is copied into its managed wrapper when the object is
            // built; the properties are then only set here.
            ToBeSigned = new CryptoApiBlob(pSignedContentInfo.ToBeSigned);
            Signature = new CryptBitBlob(pSignedContentInfo.Signature);
            SignatureAlgorithm = new CryptAlgorithmIdentifier(pSignedContentInfo.SignatureAlgorithm);
        }

        /// <summary>
        /// Данные для подписи.
        /// </summary>
        public CryptoApiBlob ToBeSigned { get; private set; }

        /// <summary>
        /// Параметры подписи.
        /// </summary>
        public CryptAlgorithmIdentifier SignatureAlgorithm { get; private set; }

        /// <summary>
        /// Подпись.
        /// </summary>
        public CryptBitBlob Signature { get; private set; }
    }
}
