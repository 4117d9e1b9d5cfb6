/*
 * Plain output objects: Endpoint describes one endpoint's name, address, mode and its enabled,
 * routed and HTTPS flags, and EndpointGlobalSettings holds the shared receive and send timeouts
 * and the maximum message size.
 */
using NortaVio.DSS.Common.Utils.Configuration.Endpoints;

namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class Endpoint
    {
        public bool IsEnabled { get; set; }
        public bool IsRouted { get; set; }
        public string Address { get; set; }
        public EndpointMode Mode { get; set; }
        public string Name { get; set; }
        public bool IsHttpsRequires { get; set; }
    }

    public class EndpointGlobalSettings
    {
        public System.TimeSpan MaxRecieveTimeOut { get; set; }
        public System.TimeSpan MaxSendTimeOut { get; set; }
        public int MaxMessageSize { get; set; }
    }
}
