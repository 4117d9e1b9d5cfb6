using System.Collections.Generic;

using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models.Web;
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
    ///     Cхема запроса на создание операции на сервере подписи
    /// </summary>
    public class CreateSignServerOperationInput
    {
        /// <summary>
        ///     Gets or sets the binary data.
        /// </summary>
        /// <value>
        ///     Binary data.
        /// </value>
        public IList<BinaryDataDescription> BinaryData
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is transaction creation request.
        /// </summary>
        /// <value>
        ///     <c>true</c> если запрос создания транзакции; otherwise, <c>false</c>.
        /// </value>
        public bool IsTransactionCreationRequest
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the external operation identifier.
        /// </summary>
        /// <value>
        /// Идентификатор данной операции.
        /// </value>
        public string ExternalOperationId
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is an asynchronous.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this this instance is an asynchronous; otherwise, <c>false</c>.
        /// </value>
        public bool IsAsync
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the callback URL, which should be called by server when async operation result will be ready.
        /// </summary>
        /// <value>
        ///     URL для обратного вызова, который будет задействован сервером по готовности результатов асинхронной операции.
        /// </value>
        public string Callback
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the confirm flag.
        /// </summary>
        /// <value>
        ///     <c>true</c> Если необходимо запросить подтверждение пользователя перед формированием подписи.
        /// </value>
        public bool ForceConfirmation
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the suppress stored result flag.
        /// </summary>
        /// <value>
        ///     <c>true</c> Если необходимо запретить сервису сохранять результат операции.
        /// </value>
        public bool SuppressStoredResult
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets a value indicating document selection mode.
        /// </summary>
        /// <value>
        ///     <see cref="PackageOperationConfirmationMode"/> которое определяет режим выбора документов из пакета.
        /// </value>
        public PackageOperationConfirmationMode DocumentSelectionMode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the force documents printable view flag.
        /// </summary>
        /// <value>
        /// <c>true</c> Если необходимо принудительно сформировать печатное представление всех документов.
        /// </value>
        public bool ForceDocumentPrintableView
        {
            get;
            set;
        }

    }
}
