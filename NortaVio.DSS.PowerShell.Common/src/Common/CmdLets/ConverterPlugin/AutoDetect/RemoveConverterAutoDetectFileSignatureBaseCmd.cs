/*
 * Deletes one file-extension signature from the converter plugin's auto-detect settings, then
 * pushes the remaining map to the manager and writes the settings out.
 */
using System;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.ConverterPlugin.AutoDetect
{
    public abstract class RemoveConverterAutoDetectFileSignatureBaseCmd : PSCmdletBase
    {
        [ValidateNotNull]
        [Parameter( Mandatory = true )]
        public string FileExtension { get; set; }

        protected override PsConfigurationType ConfigurationType => PsConfigurationType.ConverterPlugin;

        protected virtual string ServiceName => null;

        protected override void ProcessRecordOverride()
        {
            var converterManager = GetManager<ConverterPluginManager>(ServiceName);
            // Lowercased to match how the add cmdlet stores keys.
            var fileExt = FileExtension.ToLower();

            if( converterManager.AutoDetectSettings.FileSignatures.ContainsKey(fileExt) )
                converterManager.AutoDetectSettings.FileSignatures.Remove(fileExt);

            // Runs even when the extension was absent, so the map is pushed back and the settings
            // written either way.
            converterManager.SetAutoDetectSignatures(converterManager.AutoDetectSettings.FileSignatures);

            WriteObject(converterManager.AutoDetectSettings, true);
        }
    }
}
