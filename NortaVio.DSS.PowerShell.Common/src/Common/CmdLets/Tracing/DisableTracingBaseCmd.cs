/*
 * Turns tracing off by clearing the Enabled flag on the tracing configuration and passing false to
 * SetTraceState.
 */
using NortaVio.DSS.Common.Utils.Configuration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Tracing
{
    [AdministratorPermission]
    public class DisableTracingBaseCmd : TracingBaseCmd
    {
        protected override void ApplyChanges(TracingConfiguration tracingConfiguration)
        {
            tracingConfiguration.Enabled = false;
            SetTraceState(false);
        }
    }
}
