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
    ///     Cхема ответа на запрос на заполнение атрибута ключевого контейнера
    /// </summary>
    public class SetKeyParamOperationOutput
    {

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="SetKeyParamOperationOutput" /> is an error.
        /// </summary>
        /// <value>
        ///     <c>true</c> If error; otherwise, <c>false</c>.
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
