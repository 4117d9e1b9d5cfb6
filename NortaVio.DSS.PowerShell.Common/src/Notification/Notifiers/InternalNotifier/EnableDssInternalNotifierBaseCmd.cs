/*
 * Enables an existing internal notifier by ID and writes its refreshed state.
 */
using System.Management.Automation;

using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.CmdLets;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Notification.Notifiers.InternalNotifier
{
    public class EnableDssInternalNotifierBaseCmd : DssInternalNotifierBaseCmd
    {
        protected sealed override Notifier ProcessNotifier(int notifierId)
        {
            var notificationInternalManagerFactory = GetManager<NotificationInternalManagerFactory>();

            // The state is set to true first, and then the Notifier is rebuilt so the output shows
            // the new IsEnabled value.
            notificationInternalManagerFactory.SetNotifierState(notifierId, true);
            return GetNotifierDTOById(notifierId);
        }
    }
}
