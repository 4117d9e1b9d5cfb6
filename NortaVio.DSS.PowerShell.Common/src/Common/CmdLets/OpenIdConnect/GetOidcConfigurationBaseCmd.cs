/*
 * Writes the OIDC configuration to the pipeline as a single object, read from the inherited cfgMgr
 * through its IOidcConfigurationProvider interface.
 */
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.PowerShell.Common.CmdLets;
using System.Management.Automation;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.OpenIdConnect
{
    public class GetOidcConfigurationBaseCmd : OidcConfigurationBaseCmd
    {
        protected override void ProcessRecordOverride()
        {
            WriteObject((cfgMgr as IOidcConfigurationProvider).OidcConfiguration);
        }
    }
}
