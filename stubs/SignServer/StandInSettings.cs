// Stand-in for the signature server's web services: the settings of the stand-in (port, application paths, OAuth
// clients and users the STS accepts, the gateway's daemon states).
using System.Collections.Generic;

namespace NortaVio.DSS.Stubs.SignServer
{
    public class StandInSettings
    {
        public int Port { get; set; } = 8480;

        /// <summary>Application path of the STS (the monitor's StsDisplayName).</summary>
        public string StsPath { get; set; } = "STS";

        /// <summary>Application path of the signing service (the monitor's SsDisplayName).</summary>
        public string SsPath { get; set; } = "SignServer";

        /// <summary>Resource (AppliesTo) a token must be issued for to be accepted by the signing REST API.</summary>
        public string SsResource { get; set; } = "urn:nortavio:dss:signserver:SignServer";

        public string ApiVersion { get; set; } = "2.0";

        public int TokenLifetimeMinutes { get; set; } = 60;

        /// <summary>OAuth clients: client_id -> client_secret.</summary>
        public Dictionary<string, string> Clients { get; set; } = new Dictionary<string, string>();

        /// <summary>Users: name -> password. Each gets its own key and certificate at start.</summary>
        public Dictionary<string, string> Users { get; set; } = new Dictionary<string, string>();

        /// <summary>Port of the gateway health check (0: not served).</summary>
        public int GatewayPort { get; set; }

        /// <summary>States the gateway reports for its daemons (the gateway's daemons are not part of the stand-in).</summary>
        public Dictionary<string, string> Gateway { get; set; } = new Dictionary<string, string>();
    }
}
