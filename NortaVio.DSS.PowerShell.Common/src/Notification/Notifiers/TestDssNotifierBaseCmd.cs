/*
 * Sends a test verification-code message through the notification manager to one phone or email
 * address. It first checks that the chosen module exists and is enabled, then returns that
 * module's Notifier object.
 */
namespace NortaVio.DSS.PowerShell.Notification.Notifiers
{
	using System.Linq;
	using System.Management.Automation;

	using NortaVio.DSS.Common.Notification;
	using NortaVio.DSS.Common.Notification.Enums;
	using NortaVio.DSS.Common.Notification.Managers;
	using NortaVio.DSS.Common.Notification.Notify.Messages;
	using NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Notifiers;
	using NortaVio.DSS.PowerShell.Common.Objects;

	/// <summary>
	/// Базовой класс командлетов оправки тестового сообщения с помощью определенного модуля оповещения
	/// </summary>
	public class TestDssNotifierBaseCmd : DssNotifierBaseCmd
	{
		/// <summary>
		/// Адресат, которому отправляется тестовое сообщение
		/// </summary>
		[Parameter(Mandatory = true, HelpMessage = "Адрес получателя")]
		[ValidateNotNullOrEmpty]
		public string Address { get; set; }

		/// <summary>
		/// Тип адреса получателя тестового сообщения
		/// </summary>
		[Parameter(Mandatory = true, HelpMessage = "Тип адреса получателя")]
		[ValidateSet("Phone", "Email")]
		public string AddressType { get; set; }

		/// <summary>
		/// Called with the target notifier ID. The Notifier it returns is the object this override
		/// hands back to DssNotifierBaseCmd.
		/// </summary>
		protected sealed override Notifier ProcessNotifier(int notifierId)
		{
			// Поиск указанного модуля оповещения
			var notifier = this.GetManager<NotificationManagerFactory>().NotifierDescriptions.FirstOrDefault(x => x.ID == notifierId);
			// A missing module is reported as a PSArgumentException before any message is built.
			if (notifier == null)
			{
				throw new PSArgumentException($"Модуль оповещения с идентификатором {notifierId} не найден.");
			}

			// Disabled modules are rejected, so nothing is sent for them.
			if (!notifier.IsEnabled)
			{
				throw new PSArgumentException($"Модуль оповещения с идентификатором {notifierId} найден, но отключен. " +
					$"Для тестирования модуля требуется его включить.");
			}

			// Формирование сообщения для теста
			var message = new DSSMessage(EventTypeEnum.VerificationCode);
			// The parameter key is the address type string itself. For example, -AddressType Email
			// -Address a@b adds the pair "Email" → "a@b".
			message.Parameters.Add(this.AddressType, this.Address);

			// This switch is case-sensitive, while ValidateSet ignores case by default. Any value
			// other than exactly "Phone" or "Email", such as "phone", falls into the default
			// branch.
			switch (AddressType)
			{
				case "Phone":
					message.Destinations = DestinationDictionary.FromPhone(this.Address);
					break;
				case "Email":
					message.Destinations = DestinationDictionary.FromEmail(this.Address);
					break;
				// The exception is thrown after the parameter was added but before any
				// notification is sent.
				default:
					throw new PSArgumentException($"Адрес типа {this.AddressType} не поддерживается");
			}

			// Запрос
			this.GetManager<NotificationManagerFactory>().GetManager().Notify(message);

			// Возврат результата
			return this.GetNotifierDTOById(notifierId);
		}
	}
}
