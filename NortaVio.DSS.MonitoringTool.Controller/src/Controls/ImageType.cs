namespace NortaVio.DSS.MonitoringTool.Controller.Controls
{
    /// <summary>
    /// Индексы изображений узла экземпляра тестирования (порядок добавления в MonitoringSnapIn)
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// server_error: параметры не заданы или изменены
        /// </summary>
        ProfileNotReady = 7,

        /// <summary>
        /// server_ok: параметры сохранены
        /// </summary>
        ProfileReady = 8
    }
}
