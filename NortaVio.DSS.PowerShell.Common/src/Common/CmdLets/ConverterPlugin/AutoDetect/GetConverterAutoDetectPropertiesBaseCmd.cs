/*
 * Writes the current auto-detect settings of the converter plugin manager chosen by ServiceName to
 * the pipeline, without changing anything.
 */
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.ConverterPlugin.AutoDetect
{
    public abstract class GetConverterAutoDetectPropertiesBaseCmd : PSCmdletBase
    {
        protected override PsConfigurationType ConfigurationType => PsConfigurationType.ConverterPlugin;

        protected virtual string ServiceName => null;

        protected override void ProcessRecordOverride()
        {
            var converterManager = GetManager<ConverterPluginManager>(ServiceName);
            WriteObject(converterManager.AutoDetectSettings, true);
        }
    }
}
