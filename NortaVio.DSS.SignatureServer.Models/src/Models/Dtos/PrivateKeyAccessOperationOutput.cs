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
    ///     Cхема ответа на запрос на открытие доступа к защищенному счету
    /// </summary>
    public class PrivateKeyAccessOperationOutput: CreateSignServerOperationOutput<byte[]>
    {
    }
}
