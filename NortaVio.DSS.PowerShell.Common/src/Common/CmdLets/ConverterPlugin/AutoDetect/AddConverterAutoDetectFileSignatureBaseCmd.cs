/*
 * Adds or replaces one file-extension signature in the converter plugin's auto-detect settings. It
 * pushes the whole signature map back to the manager, then writes the settings to the pipeline.
 */
using System;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.ConverterPlugin.AutoDetect
{
    public abstract class AddConverterAutoDetectFileSignatureBaseCmd : PSCmdletBase
    {
        [ValidateNotNullOrEmpty]
        [Parameter( Mandatory = true )]
        public string FileExtension { get; set; }

        [ValidateNotNullOrEmpty]
        [Parameter( Mandatory = true )]
        public string Signature { get; set; }

        protected override PsConfigurationType ConfigurationType => PsConfigurationType.ConverterPlugin;

        /// <summary>
        /// Derived cmdlets override this to choose which manager GetManager returns; the base
        /// passes null.
        /// </summary>
        protected virtual string ServiceName => null;

        protected override void ProcessRecordOverride()
        {
            var converterManager = GetManager<ConverterPluginManager>(ServiceName);
            // Keys are stored lowercased, so "PDF" and "pdf" overwrite the same entry.
            var fileExt = FileExtension.ToLower();

            if( converterManager.AutoDetectSettings.FileSignatures.ContainsKey(fileExt) )
                converterManager.AutoDetectSettings.FileSignatures[fileExt] = Signature;
            else
                converterManager.AutoDetectSettings.FileSignatures.Add(fileExt, Signature);

            // The same dictionary that was just edited is handed back, so the manager receives the
            // full map, not only the changed entry.
            converterManager.SetAutoDetectSignatures(converterManager.AutoDetectSettings.FileSignatures);

            WriteObject(converterManager.AutoDetectSettings, true);
        }
    }
}
