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
    ///     Схема запроса на заполнение атрибута ключевого контейнера
    /// </summary>
    public class SetKeyParamOperationInput : CreateSignServerOperationInput
    {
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

        /// <summary>
        ///     Gets or sets the data.
        /// </summary>
        /// <value>
        ///     Данные.
        /// </value>
        public string Data
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the key.
        /// </summary>
        /// <value>
        ///     Идентификатор ключа.
        /// </value>
        public int Key
        {
            get;
            set;
        }
    }
}
