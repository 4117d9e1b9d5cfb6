/*
 * Updates a notification plugin's settings, either merging or replacing them according to
 * -Override. It returns the plugin's Plugin object read back afterwards.
 */
namespace NortaVio.DSS.PowerShell.Notification.Plugins
{
	using System.Collections;
	using System.Management.Automation;

	using NortaVio.DSS.Common.Notification.Managers;
	using NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Plugins;

	using PluginDTO = NortaVio.DSS.PowerShell.Common.Objects.Plugin;

	/// <summary>
	/// Базовой класс для командлетов установки настроек плагина.
	/// </summary>
	public class SetDssPluginBaseCmd : DssPluginBaseCmd
	{
		/// <summary>
		/// Новые настройки плагина.
		/// </summary>
		[Parameter(Mandatory = true, HelpMessage = "Настройки плагина")]
		public Hashtable Settings { get; set; }

		/// <summary>
		/// Признак переопределения настроек. (при false настройки добавляются)
		/// </summary>
		[Alias("o")]
		[Parameter(Mandatory = false, HelpMessage = "Переписать ли настройки плагина")]
		public SwitchParameter Override { get; set; }

		/// <summary>
		/// Called with the target plugin ID. The Plugin it returns is the object this override
		/// hands back to DssPluginBaseCmd.
		/// </summary>
		protected sealed override PluginDTO ProcessPlugin(int pluginId)
		{
			// Settings is mandatory but has no ValidateNotNull, so an explicit $null can reach
			// this point and is turned into an empty table.
			if (this.Settings == null)
			{
				this.Settings = new Hashtable();
			}

			var serializableSettings = new SerializableDictionary(this.Settings);

			// overrideOptions equals Override.IsPresent, and -Override:$false leaves it false.
			bool overrideOptions = false;
			if (this.Override.IsPresent)
			{
				overrideOptions = (bool)this.Override;
			}

			// Unlike the notifier cmdlet, the switch value is passed through without negation.
			this.GetManager<NotificationManagerFactory>().SetPluginSettings(pluginId, serializableSettings, overrideOptions);

			// Read back after the update, so the output shows the settings as stored.
			return this.GetPluginDTOById(pluginId);
		}
	}
}
