/*
 * Removes a notification plugin and returns a Plugin object describing it as it was just before
 * removal.
 */
namespace NortaVio.DSS.PowerShell.Notification.Plugins
{
	using NortaVio.DSS.Common.Notification.Managers;
	using NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Plugins;

	using PluginDTO = NortaVio.DSS.PowerShell.Common.Objects.Plugin;

	/// <summary>
	/// Базовой класс для командлетов удаления плагина.
	/// </summary>
	public class RemoveDssPluginBaseCmd : DssPluginBaseCmd
	{
		protected sealed override PluginDTO ProcessPlugin(int pluginId)
		{
			// The DTO is captured while the plugin is still registered, because the next call
			// unregisters it.
			PluginDTO result = this.GetPluginDTOById(pluginId);

			this.GetManager<NotificationManagerFactory>().UnregisterPlugin(pluginId);

			return result;
		}
	}
}
