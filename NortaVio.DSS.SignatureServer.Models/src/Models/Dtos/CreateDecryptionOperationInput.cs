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
    /// Схема запроса на создание операции расшифрования
    /// </summary>
	public class CreateDecryptionOperationInput: CreateSignServerOperationInput
	{
        /// <summary>
        ///     Gets or sets the decryption data.
        /// </summary>
        /// <value>
        ///     Данные операции расшифрования.
        /// </value>
        public DocumentDecryption Decryption
        {
            get;
            set;
        }

 
        /// <summary>
        ///     Gets or sets the serialized document to decrypt.
        /// </summary>
        /// <value>
        ///     Сериализованный документ, который необходимо расшифровать.
        /// </value>
        public byte[] Content
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the name of the package.
        /// </summary>
        /// <value>
        ///     Имя пакета.
        /// </value>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the document information.
        /// </summary>
        /// <value>
        ///     Информация о документе.
        /// </value>
        public string DocumentInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the document.
        /// </summary>
        /// <value>
        /// Тип документа
        /// </value>
        public string DocumentType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the display document path.
        /// </summary>
        /// <value>
        /// Путь к отображаемому представлению документа
        /// </value>
        public string DisplayDocument
        {
            get;
            set;
        }
    }
}
