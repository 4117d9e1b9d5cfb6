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
    /// Cхема ответа на запрос атрибута ключевого контейнера
    /// </summary>
    public class GetKeyParamOperationOutput
    {

        /// <summary>
        ///     Gets or sets the value.
        /// </summary>
        /// <value>
        ///     Значение.
        /// </value>
        public string Value
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="GetKeyParamOperationOutput" /> is an error.
        /// </summary>
        /// <value>
        ///     <c>true</c> Если возникла ошибка; в противном случае, <c>false</c>.
        /// </value>
        public bool IsError
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the error description.
        /// </summary>
        /// <value>
        ///     Описание ошибки.
        /// </value>
        public string ErrorDescription
        {
            get;
            set;
        }

    }
}
