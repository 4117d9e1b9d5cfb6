using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace NortaVio.DSS.SignatureServer.Managers
{
    using Common.Service;

    /// <summary>
    /// Input for pre-signing without server-side state; the two factory methods fill the fields
    /// each scenario needs.
    /// </summary>
    public class PreSignInputStateless
    {
        /// <summary>
        /// Документ, полученный от клиента.
        /// </summary>
        public byte[] Document { get; set; }

        /// <summary>
        /// Для contextless cosign, который добавляет подпись в существующую, указывается "оригинальный" документ -- т.е. документ без подписи.
        /// </summary>
        public byte[] OriginalDocument { get; set; }

        /// <summary>
        /// Сертификат, которым будет подписываться документ.
        /// </summary>
        public X509Certificate2 SignerCert { get; set; }

        /// <summary>
        /// Тип подписи.
        /// </summary>
        public SignatureType SignatureType { get; set; }

        /// <summary>
        /// Параметры подписи.
        /// </summary>
        public Dictionary<SignatureParams, string> SignatureParams { get; set; }

        /// <summary>
        /// Наименование провайдера.
        /// </summary>
        public string ProviderName { get; set; }

        /// <summary>
        /// Тип провайдера.
        /// </summary>
        public uint ProviderType { get; set; }

        /// <summary>
        /// Алгоритм хэширования. Значение указывается клиентом, если он хэширует документ сам.
        /// </summary>
        public uint HashAlgId { get; set; }

        /// <summary>
        /// Для InsertingSignedHash -- подпись хеша, выполненная на клиенте.
        /// </summary>
        public byte[] Signature { get; set; }

        /// <summary>
        /// params.Content -- документ, который нужно подписать (получен от клиента). 
        /// params.OriginalDocument -- для contextless cosign. 
        /// params.SignerCert -- сертификат, который нужно использовать при подписании. 
        /// params.SignatureType -- тип подписи (см. документацию к SignatureType). 
        /// params.SignatureParams -- параметры подписи (см. документацию к SignatureParams). 
        /// params.ProviderName -- имя СКЗИ на клиенте. 
        /// params.ProviderType -- тип СКЗИ (см. таблицу в [2.5.5 7) Тип провайдера (providertype)]). 
        /// params.HashAlgId -- Алгоритм хеширования, заданный клиентом. null - если хеширование не определялось. 
        /// </summary>
        /// <returns></returns>
        public static PreSignInputStateless ForComputingPresignedHash(byte[] document,
            byte[] originalDocument,
            X509Certificate2 signerCert,
            SignatureType signatureType,
            Dictionary<NortaVio.DSS.Common.Service.SignatureParams, string> signatureParams,
            string providerName,
            uint providerType,
            uint hashAlgId)
        {
            // Signature stays null here because the hash has not been signed yet.
            var result = new PreSignInputStateless()
            {
                Document = document,
                OriginalDocument = originalDocument,
                SignerCert = signerCert,
                SignatureType = signatureType,
                SignatureParams = signatureParams,
                ProviderName = providerName,
                ProviderType = providerType,
                HashAlgId = hashAlgId
            };
            return result;
        }

        /// <summary>
        /// Используется при InsertingSignedHash. В этом случае подпись уже вычислена клиентом.
        /// params.Content - документ, из которого был получен сертификат. 
        /// params.SignerCert - сертификат, который использовался для подписания. 
        /// params.SignatureType - тип подписи (CAdES-BES etc). 
        /// params.SignatureParams - параметры подписи. 
        /// params.Signature - подпись, сделанная на клиенте. 
        /// </summary>
        /// <returns></returns>
        public static PreSignInputStateless ForInsertingSignedHash(byte[] document,
            X509Certificate2 signerCert,
            SignatureType signatureType,
            Dictionary<NortaVio.DSS.Common.Service.SignatureParams, string> signatureParams,
            byte[] signedHash)
        {
            // OriginalDocument, provider data and HashAlgId keep their defaults (null or 0) in
            // this scenario.
            var result = new PreSignInputStateless()
            {
                Document = document,
                SignerCert = signerCert,
                SignatureType = signatureType,
                SignatureParams = signatureParams,
                Signature = signedHash
            };

            return result;
        }
    }
}
