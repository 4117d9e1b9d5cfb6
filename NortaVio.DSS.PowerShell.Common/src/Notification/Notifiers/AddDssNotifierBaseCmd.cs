/*
 * Registers a new notification module from cmdlet parameters and writes a description of the
 * created module to the pipeline. The two plugin IDs, the destination type, the optional settings
 * table and the optional Type string are sent to the notification manager. The manager returns an
 * ID, and that ID is used to find the stored description. The description is then mapped into a
 * Notifier object with nested Plugin objects.
 */
namespace NortaVio.DSS.PowerShell.Notification.Notifiers
{
	using System.Collections;
	using System.Linq;
	using System.Management.Automation;

	using NortaVio.DSS.Common.Notification.Enums;
	using NortaVio.DSS.Common.Notification.Managers;
	using NortaVio.DSS.PowerShell.Common.CmdLets;

	using PluginDTO = NortaVio.DSS.PowerShell.Common.Objects.Plugin;
	using NotifierDTO = NortaVio.DSS.PowerShell.Common.Objects.Notifier;

	/// <summary>
	/// Базовой класс для командлетов регистрации нового сервиса оповещения.
	/// </summary>
	public class AddDssNotifierBaseCmd : PSCmdletBase
	{
		/// <summary>
		/// Reports the notifier configuration kind to PSCmdletBase, which uses it when handling
		/// this cmdlet.
		/// </summary>
		protected override PsConfigurationType ConfigurationType => PsConfigurationType.Notifier;

		/// <summary>
		/// Идентификатор транспортного плагина
		/// </summary>
		[ValidateRange(1, int.MaxValue)]
		[Parameter(Mandatory = true, HelpMessage = "Идентификатор транспортного плагина")]
		public int TransportPluginID { get; set; }

		/// <summary>
		/// Идентификатор плагина форматирования
		/// </summary>
		[ValidateRange(1, int.MaxValue)]
		[Parameter(Mandatory = true, HelpMessage = "Идентификатор плагина форматирования")]
		public int FormatterPluginID { get; set; }

		/// <summary>
		/// Тип модуля оповещения
		/// </summary>
		[ValidateSet(
			"SMS",
			"Email",
			"SimAuth",
			"Ota",
			"AuthenticationResultCallback",
			"APN",
			"FCM",
			IgnoreCase = true)]
		[Parameter(Mandatory = true, HelpMessage = "Тип модуля оповещения")]
		public DestinationTypeEnum NotifierType { get; set; }

		/// <summary>
		/// Настройки модуля оповещения
		/// </summary>
		[ValidateNotNull]
		[Parameter(Mandatory = false, HelpMessage = "Настройки модуля оповещения")]
		public Hashtable Settings { get; set; }

		/// <summary>
		/// Тип модуля оповещения, который требуется зарегистрировать
		/// </summary>
		[ValidateNotNull]
		[Parameter(Mandatory = false, HelpMessage = "Тип модуля оповещения, который требуется зарегистрировать")]
		public string Type { get; set; }

		/// <summary>
		/// Переопределяемый метод для обработки входящих записей конвеера.
		/// </summary>
		protected sealed override void ProcessRecordOverride()
		{
			// Settings carries ValidateNotNull, so it is null only when the parameter was not
			// supplied at all.
			if (this.Settings == null)
			{
				// An empty table lets registration go ahead with no settings instead of passing
				// null into SerializableDictionary.
				this.Settings = new Hashtable();
			}

			SerializableDictionary settings = new SerializableDictionary(this.Settings);

			// Both branches below overwrite this initial value.
			int notifierId = -1;
			// A non-empty Type string selects the RegisterNotifier overload that also takes the
			// explicit type. Null or "" selects the overload without it.
			if (!string.IsNullOrEmpty(this.Type))
			{
				notifierId =
					this.GetManager<NotificationManagerFactory>()
						.RegisterNotifier(settings, this.Type, this.NotifierType, this.TransportPluginID, this.FormatterPluginID);
			}
			else
			{
				notifierId =
					this.GetManager<NotificationManagerFactory>()
						.RegisterNotifier(settings, this.NotifierType, this.TransportPluginID, this.FormatterPluginID);
			}

			// Re-reads the registered notifier from the manager's description list, so the output
			// shows what was stored rather than the input parameters.
			var notifierDescription =
				this.GetManager<NotificationManagerFactory>().NotifierDescriptions.FirstOrDefault(x => x.ID == notifierId);
			// If no description has the returned ID, the cmdlet fails with an ArgumentException
			// and writes nothing.
			if (notifierDescription == null)
			{
				throw new System.ArgumentException($"Не найден модуль оповещения с идентификатором {notifierId}");
			}

			// The formatter plugin description becomes MessagePlugin and the transport plugin
			// description becomes TransportPlugin. For each, Type, AssemblyName and TypeName are
			// taken from its TypeDescription.
			var notifierDTO =
				new NotifierDTO
				{
					ID = notifierDescription.ID,
					Type = notifierDescription.Type.Type,
					IsEnabled = notifierDescription.IsEnabled,
					Settings = notifierDescription.Settings,
					MessagePlugin =
						new PluginDTO
						{
							ID = notifierDescription.FormatterPluginDescription.ID,
							Settings = notifierDescription.FormatterPluginDescription.Settings,
							Type = notifierDescription.FormatterPluginDescription.TypeDescription.Type,
							AssemblyName = notifierDescription.FormatterPluginDescription.TypeDescription.AssemblyName,
							TypeName = notifierDescription.FormatterPluginDescription.TypeDescription.TypeName
						},
					TransportPlugin =
						new PluginDTO
						{
							ID = notifierDescription.TransportPluginDescription.ID,
							Settings = notifierDescription.TransportPluginDescription.Settings,
							Type = notifierDescription.TransportPluginDescription.TypeDescription.Type,
							AssemblyName = notifierDescription.TransportPluginDescription.TypeDescription.AssemblyName,
							TypeName = notifierDescription.TransportPluginDescription.TypeDescription.TypeName
						},
				};

			// Writes exactly one Notifier object per processed record.
			this.WriteObject(notifierDTO);
		}
	}
}
