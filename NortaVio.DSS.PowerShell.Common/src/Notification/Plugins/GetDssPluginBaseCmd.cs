/*
 * Lists notification plugins as Plugin objects, either every plugin the manager knows or only the
 * one matching PluginID. The choice depends on the parameter set.
 */
namespace NortaVio.DSS.PowerShell.Notification.Plugins
{
	using System.Linq;
	using System.Management.Automation;

	using NortaVio.DSS.Common.Notification.Data;
	using NortaVio.DSS.Common.Notification.Managers;
	using NortaVio.DSS.PowerShell.Common.CmdLets;
	using NortaVio.DSS.PowerShell.Common.Objects;

	/// <summary>
	/// Базовой класс для командлетов получения списка плагинов
	/// </summary>
	public class GetDssPluginBaseCmd : PSCmdletBase
	{
		/// <summary>
		/// Reports the plugin configuration kind to PSCmdletBase.
		/// </summary>
		protected override PsConfigurationType ConfigurationType => PsConfigurationType.Plugin;

		/// <summary>
		/// Идентификатор плагина.
		/// </summary>
		[ValidateRange(1, int.MaxValue)]
		[Parameter(Mandatory = false, HelpMessage = "Идентификатор плагина", ParameterSetName = "ObjectNameOrIdParamSet")]
		public int PluginID { get; set; }

		/// <summary>
		/// Переопределяемый метод для обработки входящих записей конвеера.
		/// </summary>
		protected override void ProcessRecordOverride()
		{
			// Holds a lazy sequence, which is enumerated by Count and again when written.
			System.Collections.Generic.IEnumerable<PluginDescription> pluginDescriptions = null;
			// Получение списка плагинов.
			switch (this.ParameterSetName)
			{
				// PluginID is declared only in this parameter set, so this case means an ID was
				// supplied.
				case "ObjectNameOrIdParamSet":
					pluginDescriptions = this.GetManager<NotificationManagerFactory>().PluginDescriptions.Where(x => x.ID == this.PluginID);
					// An ID with no match throws an ArgumentException instead of returning
					// nothing.
					if (pluginDescriptions.Count() == 0)
					{
						throw new System.ArgumentException($"Не найден плагин с идентификатором {this.PluginID}");
					}

					break;
				// Any other parameter set, such as a call with no ID, returns all plugins.
				default:
					pluginDescriptions = this.GetManager<NotificationManagerFactory>().PluginDescriptions;
					break;
			}

			// Конвертация результата и возврат его вызывающему.
			var dtoResult = pluginDescriptions.Select(x => new Plugin
			{
				ID = x.ID,
				Settings = x.Settings,
				Type = x.TypeDescription.Type,
				AssemblyName = x.TypeDescription.AssemblyName,
				TypeName = x.TypeDescription.TypeName
			});
			// Passing true writes each projected Plugin to the pipeline as a separate object.
			this.WriteObject(dtoResult, true);
		}
	}
}
