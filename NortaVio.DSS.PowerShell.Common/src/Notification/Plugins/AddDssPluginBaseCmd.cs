/*
 * Registers a notification plugin from a type name, a plugin type and a settings table. It then
 * writes the stored plugin, looked up by the ID the manager returns, to the pipeline as a Plugin
 * object.
 */
namespace NortaVio.DSS.PowerShell.Notification.Plugins
{
	using System.Collections;
	using System.Linq;
	using System.Management.Automation;

	using NortaVio.DSS.Common.Notification.Enums;
	using NortaVio.DSS.Common.Notification.Managers;
	using NortaVio.DSS.PowerShell.Common.CmdLets;

	using PluginDTO = NortaVio.DSS.PowerShell.Common.Objects.Plugin;

	/// <summary>
	/// Базовой класс для командлетов регистрации нового плагина.
	/// </summary>
	public class AddDssPluginBaseCmd : PSCmdletBase
	{
		/// <summary>
		/// Reports the plugin configuration kind to PSCmdletBase.
		/// </summary>
		protected override PsConfigurationType ConfigurationType => PsConfigurationType.Plugin;

		/// <summary>
		/// Наименование типа плагина.
		/// </summary>
		[Alias("typename")]
		[ValidateNotNullOrEmpty]
		[Parameter(Mandatory = true, HelpMessage = "Имя типа плагина")]
		public string PluginTypeName { get; set; }

		/// <summary>
		/// Тип плагина.
		/// </summary>
		[Alias("type")]
		[ValidateSet("SMS", "Email", "Formatter", "SimAuth", "Ota", "AuthenticationResult", "APN", "FCM", IgnoreCase = true)]
		[Parameter(Mandatory = true, HelpMessage = "Тип плагина")]
		public PluginTypeEnum PluginType { get; set; }

		/// <summary>
		/// Хеш-таблица, содержащая настройки плагина в формате "ключ-значение".
		/// </summary>
		[ValidateNotNull]
		[Parameter(Mandatory = true, HelpMessage = "Настройки плагина")]
		public Hashtable Settings { get; set; }

		/// <summary>
		/// Переопределяемый метод для обработки входящих записей конвеера.
		/// </summary>
		protected sealed override void ProcessRecordOverride()
		{
			// Settings is mandatory and ValidateNotNull, so it is never null here.
			var settings = new SerializableDictionary(this.Settings);

			// RegisterPlugin returns the new plugin's ID, which is the key for the lookup that
			// follows.
			int pluginID = this.GetManager<NotificationManagerFactory>().RegisterPlugin(settings, this.PluginTypeName, this.PluginType);
			var pluginDescription = this.GetManager<NotificationManagerFactory>().PluginDescriptions.FirstOrDefault(x => x.ID == pluginID);

			// If the returned ID is not among the descriptions, the cmdlet throws instead of
			// writing a partial object.
			if (pluginDescription == null)
			{
				throw new System.ArgumentException($"Не найден плагин с идентификатором {pluginID}");
			}

			// Type, AssemblyName and TypeName come from the description's TypeDescription rather
			// than from the input parameters.
			var pluginDTO = new PluginDTO
			{
				ID = pluginDescription.ID,
				Settings = pluginDescription.Settings,
				Type = pluginDescription.TypeDescription.Type,
				AssemblyName = pluginDescription.TypeDescription.AssemblyName,
				TypeName = pluginDescription.TypeDescription.TypeName
			};

			// Возврат результата.
			this.WriteObject(pluginDTO);
		}
	}
}
