// Stand-in for the signature server's web services: the settings of the stand-in (port, application paths, OAuth
// clients and users the STS accepts, the gateway's daemon states, the HSM's state and logs).
using System;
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

        /// <summary>The only resource (AppliesTo) the token endpoint issues tokens for and the signing REST API accepts.</summary>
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

        /// <summary>Port of the HSM's admin web service and log download (0: not served).</summary>
        public int HsmPort { get; set; }

        /// <summary>State the HSM reports (the device itself is not part of the stand-in).</summary>
        public HsmState Hsm { get; set; } = new HsmState();
    }

    public class HsmState
    {
        /// <summary>Gamma records left for key generation.</summary>
        public long AvailableGamma { get; set; }

        /// <summary>Free space of the gamma folder, bytes.</summary>
        public long AvailableSpace { get; set; }

        /// <summary>Thumbprint of the auditor certificate a client must present over HTTPS (empty: any).</summary>
        public string AuditorThumbprint { get; set; } = string.Empty;

        /// <summary>Log entries by log name (auditlog, eventlog).</summary>
        public Dictionary<string, List<HsmLogEntry>> Logs { get; set; } = new Dictionary<string, List<HsmLogEntry>>();
    }

    public class HsmLogEntry
    {
        /// <summary>Time of the entry, UTC.</summary>
        public DateTime Time { get; set; }

        public string Text { get; set; }
    }
}
