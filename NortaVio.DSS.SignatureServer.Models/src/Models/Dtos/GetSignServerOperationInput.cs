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
    ///     Cхема запроса на получение операциии от сервера подписи
    /// </summary>
    public class GetSignServerOperationInput
    {
        /// <summary>
        /// Gets or sets the operation id.
        /// </summary>
        /// <value>
        /// Идентификатор операции, данные которой необходимо получить.
        /// </value>
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        /// <value>
        /// Идентификатор пользователя, у которого будет затребован доступ к документам.
        /// </value>
        public string UserId
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets a value indicating whether [include entire document].
        /// </summary>
        /// <value>
        ///     <c>true</c> Если необходимо вернуть полный документ.
        /// </value>
        public bool IncludeEntireDocument
        {
            get;
            set;
        }
    }
}
