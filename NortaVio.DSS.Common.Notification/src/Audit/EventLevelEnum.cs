namespace NortaVio.DSS.Common.Notification.Audit
{
    /// <summary>
    /// Перечисление уровней событий.
    /// </summary>
    public enum EventLevelEnum
    {
        /// <summary>
        /// Критическое.
        /// </summary>
        Critical = 1,
        /// <summary>
        /// Ошибки.
        /// </summary>
        Error = 2,
        /// <summary>
        /// Предупреждения.
        /// </summary>
        Warning = 3,
        /// <summary>
        /// Информация.
        /// </summary>
        Information = 4,
        /// <summary>
        /// Подробно.
        /// </summary>
        Verbose = 5,
    }
}
