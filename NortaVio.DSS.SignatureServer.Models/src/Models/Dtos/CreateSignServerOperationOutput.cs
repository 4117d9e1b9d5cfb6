#if NETCOREAPP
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
    ///     Представляет схему ответа cервера подписи на запрос создания транзакции.
    /// </summary>
    public class CreateSignServerOperationOutput<TResult>
    {
        /// <summary>
        ///     Gets or sets the operation.
        /// </summary>
        /// <value>
        ///     Созданная операция.
        /// </value>
        public Operation<TResult> Operation
        {
            get;
            set;
        }
    }
}
