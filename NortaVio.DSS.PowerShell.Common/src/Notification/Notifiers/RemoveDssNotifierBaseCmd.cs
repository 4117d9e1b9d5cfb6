/*
 * Removes a notification module and returns a Notifier object describing the module as it was just
 * before removal.
 */
namespace NortaVio.DSS.PowerShell.Notification.Notifiers
{
	using NortaVio.DSS.Common.Notification.Managers;
	using NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Notifiers;
	using NortaVio.DSS.PowerShell.Common.Objects;

	/// <summary>
	/// Базовой класс для командлетов удаления сервиса оповещения.
	/// </summary>
	public class RemoveDssNotifierBaseCmd : DssNotifierBaseCmd
	{
		protected sealed override Notifier ProcessNotifier(int notifierId)
		{
			// The DTO is read before unregistering, while the notifier still exists in the
			// manager.
			Notifier result = this.GetNotifierDTOById(notifierId);

			this.GetManager<NotificationManagerFactory>().UnregisterNotifier(notifierId);

			return result;
		}
	}
}
