using System.Collections.Generic;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Configuration.Endpoints;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Endpoints
{
	/// <summary>
	/// Базовый класс для командлетов получения списка конечных точек подключения шлюза.
	/// </summary>
	public class GetEndpointBaseCmd : EndpointBaseCmd
	{
		/// <summary>
		/// Pass-through: getting endpoints performs no change, only output.
		/// </summary>
		protected override IEnumerable<Objects.Endpoint> ProcessEndpoints(IEnumerable<Objects.Endpoint> endpoints)
		{
			return endpoints;
		}

	}
}
