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
    ///     Cхема запроса получения атрибута ключевого контейнера
    /// </summary>
    public class GetKeyParamOperationInput
    {
        /// <summary>
        ///     Gets or sets the key ID.
        /// </summary>
        /// <value>
        ///     Идентификатор контейнера.
        /// </value>
        public int Key
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the name of the parameter.
        /// </summary>
        /// <value>
        ///     Имя параметра.
        /// </value>
        public string Param
        {
            get;
            set;
        }
    }
}
