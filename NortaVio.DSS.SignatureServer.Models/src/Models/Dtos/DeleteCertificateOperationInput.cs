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
    /// Схема запроса на удаление сертификата с подключенного к компьютеру токена
    /// </summary>
    public class DeleteCertificateOperationInput : CreateSignServerOperationInput
    {
        /// <summary>
        ///     Gets or sets the certificate Id.
        /// </summary>
        /// <value>
        ///     Идентификатор сертификата для удаления.
        /// </value>
        public int CertificateId
        {
            get;
            set;
        }
    }
}
