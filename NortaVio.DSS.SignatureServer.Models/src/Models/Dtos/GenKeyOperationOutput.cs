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
	/// Cхема ответа на запрос на создание ключа ЭП
	/// </summary>
	public class GenKeyOperationOutput : CreateSignServerOperationOutput<GenKeyOperationResult>
	{
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// Идентификатор сертификата, соответствующего новому ключу.
        /// </value>
        public int ID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Base64 content of a resulting certificate.
        /// </summary>
        /// <value>
        /// Сертификат соответствующий новому ключу в формате Base64.
        /// </value>
        public string CertificateBase64
        {
            get;
            set;
        }
    }
}
