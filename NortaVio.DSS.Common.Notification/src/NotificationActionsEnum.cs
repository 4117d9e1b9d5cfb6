namespace NortaVio.DSS.Common.Notification
{
    /// <summary>
    /// Перечисление сервисных действий Notification.
    /// </summary>
    public enum NotificationActionsEnum
    {
        /// <summary>
        /// Событие.
        /// </summary>
        Notify,
        /// <summary>
        /// Отправка сообщения.
        /// </summary>
        SendMessage,
        /// <summary>
        /// Регистрация плагина.
        /// </summary>
        PluginRegistered,
        /// <summary>
        /// Удаление регистрации плагина.
        /// </summary>
        PluginUnregistered,
        /// <summary>
        /// Изменение настроек плагина.
        /// </summary>
        PluginChangeSettings,
        /// <summary>
        /// Зарегистрировать оповещателя.
        /// </summary>
        NotifierRegister,
        /// <summary>
        /// Снять с регистрации оповещателя.
        /// </summary>
        NotifierUnregister,
        /// <summary>
        /// Изменить параметры оповещателя.
        /// </summary>
        NotifierChangeSettings,
        /// <summary>
        /// Изменение настроек события.
        /// </summary>
        EventChangeSettings,
        /// <summary>
        /// Изменение шаблона.
        /// </summary>
        TemplateChangeSettings,
        /// <summary>
        /// Загрузка модуля оповещения.
        /// </summary>
        LoadNotifier,
        /// <summary>
        /// Ошибка плагина оповещения.
        /// </summary>
        Parser,
    }
}
