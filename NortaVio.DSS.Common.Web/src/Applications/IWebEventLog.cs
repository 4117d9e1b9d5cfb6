namespace NortaVio.DSS.Common.Web.Applications
{
    /// <summary>
    /// Журнал событий веб-приложения DSS.
    /// </summary>
    public interface IWebEventLog
    {
        /// <summary>
        /// Запись в журнал подробного сообщения веб-приложения.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        void VerboseWebAppEvent(string message);
    }
}
