namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Информация о различительном имени пользователя
    /// </summary>
    public class UserRdnInfo
    {
        /// <summary>
        /// Gets or sets компонент различительного имени
        /// </summary>
        public IRelativeDistinguishedName Rdn { get; set; }

        /// <summary>
        /// Gets or sets значение компонента различительного имени для определенного пользователя
        /// </summary>
        public string Value { get; set; }
    }
}
