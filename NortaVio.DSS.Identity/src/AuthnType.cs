namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Тип аутентификации
    /// </summary>
    public enum AuthnType
    {
        /// <summary>
        /// Метод аутентификации внутренней системы
        /// </summary>
        Internal = 1,
        /// <summary>
        /// Метод аутентификации внешней системы
        /// </summary>
        External
    }
}
