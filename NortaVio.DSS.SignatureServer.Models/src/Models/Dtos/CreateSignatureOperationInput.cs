using System.Collections.Generic;
using System.IO;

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
    /// Cхема запроса на создание операции подписи
    /// </summary>
	public class CreateSignatureOperationInput: CreateSignServerOperationInput, IStreamedContent
	{
        /// <summary>
        ///     Gets or sets the content stream.
        /// </summary>
        /// <value>
        ///     Поток предоставляющий сериализованные данные подписываемого документа.
        /// </value>
        [JsonIgnore]
        public Stream ContentStream
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the document content serialized to byte array.
        /// </summary>
        /// <value>
        ///     Сериализованный в массив байтов документ.
        /// </value>
        public byte[] Content
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the multiple documents content based on a collection of DocumentContent instances serialized to a byte array.
        /// </summary>
        /// <value>
        ///     Документы сериализованные в массив байтов.
        /// </value>
        public IList<DocumentContent> Documents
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
        ///     Gets or sets the document signature data.
        /// </summary>
        /// <value>
        ///     Данные подписи документа.
        /// </value>
        public DocumentSignature Signature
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
