namespace NortaVio.DSS.MonitoringTool.Service
{
    /// <summary>
    /// Команды службе от консоли и плагинов оповещения (OnCustomCommand).
    /// </summary>
    public enum MessageFromNotificationPlugin
    {
        /// <summary>
        /// Изменились плагины или конфигурация: перечитать конфигурацию.
        /// </summary>
        PluginChanged = CustomServiceCommands.ReloadConfig
    }
}
