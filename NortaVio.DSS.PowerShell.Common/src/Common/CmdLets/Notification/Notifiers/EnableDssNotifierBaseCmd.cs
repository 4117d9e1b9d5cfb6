/*
 * Sets the notifier's enabled state to true through the factory, then re-reads it and returns it
 * as a Notifier for the base class to write.
 */
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Notifiers
{
    /// <summary>
    /// Включить модуль оповещения.
    /// </summary>
    public class EnableDssNotifierBaseCmd : DssNotifierBaseCmd
    {
        protected sealed override Notifier ProcessNotifier(int notifierId)
        {
            GetManager<NotificationManagerFactory>().SetNotifierState(notifierId, true);
            return GetNotifierDTOById(notifierId);
        }
    }
}
