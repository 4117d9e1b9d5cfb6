#if NETCOREAPP
using System.Text.Json.Serialization;
using System.Text.Json;
#else
using Newtonsoft.Json;
using JsonElementAttribute = Newtonsoft.Json.JsonPropertyAttribute;
#endif
namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    /// <summary>
    /// Схема ответа на запрос удаления сертификата
    /// </summary>
    public class DeleteCertificateOperationOutput : CreateSignServerOperationOutput<NoResult>
    {
    }
}
