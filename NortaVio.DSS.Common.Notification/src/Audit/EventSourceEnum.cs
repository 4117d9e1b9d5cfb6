namespace NortaVio.DSS.Common.Notification.Audit
{
    /// <summary>
    /// Перечисление источников для событий аудита.
    /// </summary>
    public enum EventSourceEnum
    {
        /// <summary>
        /// Сервер подписи.
        /// </summary>
        SignServer = 1,
        /// <summary>
        /// Прокси STS-сервер.
        /// </summary>
        ProxySTS = 2,
        /// <summary>
        /// STS-сервер.
        /// </summary>
        RealSTS = 3,
        /// <summary>
        /// Frontend.
        /// </summary>
        Frontend = 4,
        /// <summary>
        /// Службы Powershell.
        /// </summary>
        Powershell = 5,
        /// <summary>
        /// Служба управления пользователями.
        /// </summary>
        UserManagementService = 6,
        /// <summary>
        /// Служба управления профилем.
        /// </summary>
        SelfManagementService = 7,
        /// <summary>
        /// Внешний сервер MyDss.
        /// </summary>
        MyDssServerExternal = 8,
        /// <summary>
        /// Служба Health Monitor.
        /// </summary>
        HealthMonitor = 9
    }
}
