// ReSharper disable CheckNamespace
namespace NortaVio.DSS.SignatureServer.Models.Dtos
    // ReSharper restore CheckNamespace
{
    /// <summary>
    ///     Cхема запроса на изменение пароля
    /// </summary>
    public class ChangePinOperationInput : CreateSignServerOperationInput
    {
        /// <summary>
        ///     Gets or sets the old PIN code.
        /// </summary>
        /// <value>
        ///     Старый PIN-код.
        /// </value>
        public string OldPin { get; set; }

        /// <summary>
        ///     Gets or sets the new PIN code.
        /// </summary>
        /// <value>
        ///     Новый PIN код
        /// </value>
        public string NewPin { get; set; }

        /// <summary>
        ///     Gets or sets the Id of certificate which key container's password to change.
        /// </summary>
        /// <value>
        ///     Идентификатор сертификата, пароль ключевого контейнера которого необходимо сменить.
        /// </value>
        public int? CertificateId { get; set; }

    }
}
