/*
 * Logging contract for notification plugins at error, info and trace levels; each call names the
 * plugin type, and errors also carry the exception.
 */
using System;

namespace NortaVio.DSS.Common.Plugins
{
    /// <summary>
    /// Логгер плагина тревожного оповещения
    /// </summary>
    public interface INotificationPluginEventLog
    {
        void NotificationPluginError(string pluginType, string message, Exception ex);
        void NotificationPluginInfo(string pluginType, string message);
        void NotificationPluginTrace(string pluginType, string message);
    }
}
