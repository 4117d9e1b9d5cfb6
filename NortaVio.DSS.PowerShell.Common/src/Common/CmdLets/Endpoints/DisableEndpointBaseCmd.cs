/*
 * Turns off each selected endpoint, both in the endpoint manager and on the returned objects, then
 * saves the configuration once for the whole batch.
 */
using System.Collections.Generic;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Configuration.Endpoints;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Endpoints
{
	/// <summary>
	/// Базовый класс для командлетов блокирования конечных точек подключения шлюза.
	/// </summary>
	public class DisableEndpointBaseCmd : EndpointBaseCmd
	{
		protected sealed override IEnumerable<Objects.Endpoint> ProcessEndpoints(IEnumerable<Objects.Endpoint> endpoints)
		{
			foreach (var endpoint in endpoints) {
				(cfgMgr as IEndpointConfigurationProvider).EndpointManager.SetEndpointState(endpoint.Name, false);
				endpoint.IsEnabled = false;
			}

			// The configuration is saved once after the loop. A false result becomes a
			// ConfigurationManagerException that carries the manager's aggregated error text.
			if (!cfgMgr.SaveConfiguration()) {
				throw new ConfigurationManagerException(cfgMgr.AggregatedErrorMessage, "Ошибка сохранения конфигурации.");
			}

			return endpoints;
		}
	}
}
