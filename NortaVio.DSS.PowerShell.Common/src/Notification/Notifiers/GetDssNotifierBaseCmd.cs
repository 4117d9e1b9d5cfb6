/*
 * Lists notification modules as Notifier objects, either every module the manager knows or only
 * the one matching NotifierID. The manager's NotifierDescriptions are filtered by parameter set
 * and then projected lazily. Each result carries its formatter plugin as MessagePlugin and its
 * transport plugin as TransportPlugin, and is written to the pipeline.
 */
namespace NortaVio.DSS.PowerShell.Notification.Notifiers
{
	using System.Linq;
	using System.Management.Automation;

	using NortaVio.DSS.Common.Notification.Data;
	using NortaVio.DSS.Common.Notification.Managers;
	using NortaVio.DSS.PowerShell.Common.CmdLets;
	using NortaVio.DSS.PowerShell.Common.Objects;

	/// <summary>
	/// Базовой класс для командлетов получения сервисов оповещения.
	/// </summary>
	public class GetDssNotifierBaseCmd : PSCmdletBase
	{
		/// <summary>
		/// Reports the notifier configuration kind to PSCmdletBase.
		/// </summary>
		protected override PsConfigurationType ConfigurationType => PsConfigurationType.Notifier;

		/// <summary>
		/// Идентификатор сервиса оповещения.
		/// </summary>
		[ValidateRange(1, int.MaxValue)]
		[Parameter(Mandatory = false, HelpMessage = "Идентификатор модуля оповещения", ParameterSetName = "ObjectNameOrIdParamSet")]
		public int NotifierID { get; set; }

		/// <summary>
		/// Переопределяемый метод для обработки входящих записей конвеера.
		/// </summary>
		protected override void ProcessRecordOverride()
		{
			// Holds a lazy sequence. Nothing is read from the manager's list until it is
			// enumerated.
			System.Collections.Generic.IEnumerable<NotifierDescription> notifierDescriptions = null;

			// Получение списка уведомителей
			switch (this.ParameterSetName)
			{
				// NotifierID is declared only in this parameter set, so this case runs when an ID
				// was given.
				case "ObjectNameOrIdParamSet":
					// Where is deferred. The filter runs once for the Count check and again when
					// the result is written.
					notifierDescriptions = this.GetManager<NotificationManagerFactory>().NotifierDescriptions.Where(x => x.ID == this.NotifierID);
					// An ID with no match is an error rather than an empty result. For example,
					// -NotifierID 7 with no notifier 7 throws.
					if (notifierDescriptions.Count() == 0)
					{
						throw new System.ArgumentException($"Не найден плагин с идентификатором {this.NotifierID}");
					}

					break;
				// Any other parameter set, such as a call with no ID, returns every notifier.
				default:
					notifierDescriptions = this.GetManager<NotificationManagerFactory>().NotifierDescriptions;
					break;
			}

			// Конвертация результата и возврат его вызывающему.
			var dtoResult = notifierDescriptions.Select(x =>
				new Notifier
				{
					ID = x.ID,
					IsEnabled = x.IsEnabled,
					Settings = x.Settings,
					Type = x.Type.Type,
					MessagePlugin = new Plugin
					{
						ID = x.FormatterPluginDescription.ID,
						Settings = x.FormatterPluginDescription.Settings,
						Type = x.FormatterPluginDescription.TypeDescription.Type,
						AssemblyName = x.FormatterPluginDescription.TypeDescription.AssemblyName,
						TypeName = x.FormatterPluginDescription.TypeDescription.TypeName
					},
					TransportPlugin = new Plugin
					{
						ID = x.TransportPluginDescription.ID,
						Settings = x.TransportPluginDescription.Settings,
						Type = x.TransportPluginDescription.TypeDescription.Type,
						AssemblyName = x.TransportPluginDescription.TypeDescription.AssemblyName,
						TypeName = x.TransportPluginDescription.TypeDescription.TypeName
					}
				});

			// Passing true enumerates the sequence, so each Notifier is written as a separate
			// pipeline object.
			this.WriteObject(dtoResult, true);
		}
	}
}
