#if NETCOREAPP
using System.Text.Json.Serialization;
using System.Text.Json;
#else
using Newtonsoft.Json;
using JsonElementAttribute = Newtonsoft.Json.JsonPropertyAttribute;
#endif

// ReSharper disable CheckNamespace
namespace NortaVio.DSS.SignatureServer.Models.Dtos
    // ReSharper restore CheckNamespace
{
    /// <summary>
    ///     Cхема запроса на открытие доступа к защищенному счету ключом подписи
    /// </summary>
    public class PrivateKeyAccessOperationInput : CreateSignServerOperationInput
    {
        /// <summary>
        ///     Gets or sets the public key information.
        /// </summary>
        /// <value>
        ///     Информация об открытом ключе.
        /// </value>
        public byte[] PublicKeyInfo { get; set; }

        /// <summary>
        ///     Gets or sets the ukm.
        /// </summary>
        /// <value>
        ///     UKM.
        /// </value>
        public byte[] Ukm { get; set; }

        /// <summary>
        ///     Gets or sets the certificate id.
        /// </summary>
        /// <value>
        ///     Идентификатор сертификата.
        /// </value>
        public int? CertificateId { get; set; }

        /// <summary>
        ///     Gets or sets the pin code.
        /// </summary>
        /// <value>
        ///     Пароль доступа к ключу.
        /// </value>
        public string PinCode { get; set; }

        /// <summary>
        ///     Gets or sets the mask.
        /// </summary>
        /// <value>
        ///     Маска.
        /// </value>
        public byte[] Mask { get; set; }

        /// <summary>
        ///     Gets or sets the VKO algid.
        /// </summary>
        /// <value>
        ///     Алгоритм ВКО открытого ключа.
        /// </value>
        public uint VkoAlgid { get; set; }

        /// <summary>
        ///     Gets or sets the agree key.
        /// </summary>
        /// <value>
        ///     The agree key.
        /// </value>
        [JsonIgnore]
        public byte[] AgreeKey { get; set; }
    }
}
