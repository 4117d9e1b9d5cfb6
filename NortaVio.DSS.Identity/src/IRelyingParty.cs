namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Application that relies on issued identities.
    /// </summary>
    public interface IRelyingParty
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        /// <value>
        /// Десятичное число в диапазоне [0..2147483647] (int.MaxValue).
        /// </value>
        int Id { get; set; }
        /// <summary>
        /// Отображаемое имя
        /// </summary>
        string DisplayName { get; set; }
        /// <summary>
        /// Описание
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Сертификат для шифрования. Игнорируется.
        /// </summary>
        string EncryptionCertificate { get; set; }
        /// <summary>
        /// Запрет шифрования. Игнорируется.
        /// </summary>
        bool DisableTokenEncryption { get; set; }
        /// <summary>
        /// Для сотрудника
        /// </summary>
        bool ForOperator { get; set; }
        /// <summary>
        /// Административный адрес
        /// </summary>
        string AdministrativeUrl { get; set; }
        /// <summary>
        /// Активен
        /// </summary>
        bool Enabled { get; set; }
        /// <summary>
        /// Запретить акторство
        /// </summary>
        bool DisableActAs { get; set; }


        /// <summary>
        /// Back-channel settings; BackChannelUrl goes with SupportsBackChannel.
        /// </summary>
        bool SupportsBackChannel { get; set; }

        string BackChannelUrl { get; set; }
    }
}
