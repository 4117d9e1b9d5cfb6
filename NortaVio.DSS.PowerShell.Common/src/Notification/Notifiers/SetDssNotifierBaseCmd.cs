/*
 * Changes an existing notification module's settings and, optionally, its formatter and transport
 * plugins. It returns the module's Notifier object read back after every change.
 */
namespace NortaVio.DSS.PowerShell.Notification.Notifiers
{
	using System.Collections;
	using System.Management.Automation;

	using NortaVio.DSS.Common.Notification.Managers;
	using NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Notifiers;
	using NortaVio.DSS.PowerShell.Common.Objects;

	/// <summary>
	/// Базовой класс для командлетов установки дополнительных настроек сервиса оповещения.
	/// </summary>
	public class SetDssNotifierBaseCmd : DssNotifierBaseCmd
	{
		/// <summary>
		/// Дополнительные настройки модуля оповещения
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Настройки модуля оповещения")]
		[ValidateNotNull]
		public Hashtable Settings { get; set; }

		/// <summary>
		/// Признак переопределения настроек. (при false настройки добавляются)
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Переписать ли настройки плагина")]
		public SwitchParameter Override { get; set; }

		/// <summary>
		/// Id плагина форматирования сообщения
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Задать плагин форматирования сообщений")]
		public int? FormatterPluginId { get; set; }

		/// <summary>
		/// Id транспортного плагина
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Задать транспортный плагин")]
		public int? TransportPlugintId { get; set; }

		/// <summary>
		/// Called with the target notifier ID. The Notifier it returns is the object this override
		/// hands back to DssNotifierBaseCmd.
		/// </summary>
		protected sealed override Notifier ProcessNotifier(int notifierId)
		{
			// Without -Settings an empty table is sent, so the settings call still runs.
			var setSettings = this.Settings ?? new Hashtable();
			bool replace = false;
			// IsPresent already reflects the switch value (-Override:$false gives false), so
			// replace ends up equal to IsPresent.
			if (this.Override.IsPresent)
			{
				replace = (bool)this.Override;
			}

			// The third argument is the negation of the switch. Without -Override it is true, and
			// with -Override it is false.
			this.GetManager<NotificationManagerFactory>().SetNotifierSettings(notifierId, new SerializableDictionary(setSettings), !replace);
			// Each plugin changes only when its parameter has a value. The order is settings
			// first, then formatter, then transport.
			if (this.FormatterPluginId.HasValue)
			{
				this.GetManager<NotificationManagerFactory>().SetNotifierFormatterPlugin(notifierId, this.FormatterPluginId.Value);
			}

			if (this.TransportPlugintId.HasValue)
			{
				this.GetManager<NotificationManagerFactory>().SetNotifierTransportPlugin(notifierId, this.TransportPlugintId.Value);
			}

			// Read back after all updates, so the output reflects the final state.
			return this.GetNotifierDTOById(notifierId);
		}
	}
}
