/*
 * Unregisters the XML transform plugin whose identifiers contain the given Identifier, comparing
 * without regard to case.
 */
using System;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils.XmlTransforms;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Transforms
{
    public abstract class RemoveXmlTransformBaseCmd : PSCmdletBase
    {
        protected override PsConfigurationType ConfigurationType => PsConfigurationType.XmlTransform;
        protected virtual string ServiceName => null;

        [Alias("id")]
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true)]
        public string Identifier { get; set; }

        protected override void ProcessRecordOverride()
        {
            var mgr = GetManager<XmlTransformPluginManager>(ServiceName);
            // Only the first match is taken, so other plugins that share the identifier stay
            // registered.
            var setting = mgr.PluginInfos.FirstOrDefault(x => x.Identificators.Contains(Identifier, StringComparer.OrdinalIgnoreCase));
            // When no plugin matches, the cmdlet ends with no error, warning or output.
            if (setting != null)
            {
                mgr.UnregisterPlugin(setting);
            }
        }
    }
}
