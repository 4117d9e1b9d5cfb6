/*
 * Reads the endpoint manager's global settings and writes them as one EndpointGlobalSettings
 * object. BeginProcessingOverride resolves the manager once and rejects it unless it implements
 * IEndpointConfigurationProvider; ProcessRecordOverride then maps the size and the two timeouts.
 */
using System.Management.Automation;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Configuration.Endpoints;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Endpoints
{
	/// <summary>
	/// Базовый класс для командлетов получения глобальных настроек конечных точек подключения шлюза.
	/// </summary>
	public class GetEndpointGlobalSettingsBaseCmd : PSCmdletBase
	{
		/// <summary>
		/// Filled by BeginProcessingOverride and read in ProcessRecordOverride, so that order is
		/// required.
		/// </summary>
		internal IInstanceConfigurationManager cfgMgr;

		/// <summary>
		/// Вервращает или задаёт имя целевой конфигуруемой службы.
		/// </summary>
		protected virtual string ServiceConfigurationName => null;

		protected override PsConfigurationType ConfigurationType => PsConfigurationType.Endpoint;

		protected override void BeginProcessingOverride()
		{
			cfgMgr = GetManager<IInstanceConfigurationManager>(ServiceConfigurationName);
			if (cfgMgr == null) {
				throw new CustomFatalException($"Сервис контейнер не содержит объект типа {typeof(IInstanceConfigurationManager).Name}.");
			}

			if (!(cfgMgr is IEndpointConfigurationProvider)) {
				throw new CustomFatalException($@"Менеджер конфигурации {cfgMgr.GetType()} не реализует интерфейс {typeof(IEndpointConfigurationProvider).Name}.");
			}
		}

		protected sealed override void ProcessRecordOverride()
		{
			// The interface cast relies on the check in BeginProcessingOverride.
			var settings = (cfgMgr as IEndpointConfigurationProvider).EndpointManager.Settings;

			// The manager's receive and send timeouts are output under the Max-prefixed names used
			// by the set cmdlet.
			WriteObject(new EndpointGlobalSettings() {
				MaxMessageSize = settings.MaxMessageSize,
				MaxRecieveTimeOut = settings.RecieveTimeOut,
				MaxSendTimeOut = settings.SendTimeOut
			});
		}
	}
}
