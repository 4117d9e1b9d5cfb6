/*
 * Writes the tracing configuration, read from the configuration manager through
 * ITracingConfigurationProvider, to the pipeline.
 */
using NortaVio.DSS.Common.Utils.Configuration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Tracing
{
    public class GetTracingBaseCmd : TracingBaseCmd
    {
        protected override void ProcessRecordOverride()
        {
            WriteObject((cfgMgr as ITracingConfigurationProvider).TracingConfiguration);
        }
    }
}
