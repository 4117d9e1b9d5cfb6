/*
 * Turns auto-detection on for the converter plugin manager chosen by ServiceName and writes the
 * resulting auto-detect settings to the pipeline, enumerating them if they are a collection.
 */
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.ConverterPlugin.AutoDetect
{
    public abstract class EnableConverterAutoDetectPropertiesBaseCmd : PSCmdletBase
    {
        protected override PsConfigurationType ConfigurationType => PsConfigurationType.ConverterPlugin;

        protected virtual string ServiceName => null;

        protected override void ProcessRecordOverride()
        {
            var converterManager = GetManager<ConverterPluginManager>(ServiceName);
            converterManager.SetAutoDetectState(true);
            WriteObject(converterManager.AutoDetectSettings, true);
        }
    }
}
