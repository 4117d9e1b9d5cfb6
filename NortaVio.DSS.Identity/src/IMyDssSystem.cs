namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// https-сервера myDSS.
    /// </summary>
    public interface IMyDssSystem
    {
        /// <summary>
        /// Идентификатор https-сервера.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Наименование https-сервера.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Параметры https-сервера.
        /// </summary>
        string Parameters { get; set; }
    }
}
