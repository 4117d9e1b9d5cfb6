/*
 * Lists registered XML transform plugins from the manager chosen by ServiceName. It returns either
 * all of them or only those whose identifier list contains Identifier. When nothing matches, it
 * writes a warning instead of any output.
 */
using System;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils.XmlTransforms;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Transforms
{
    public abstract class GetXmlTransformBaseCmd : PSCmdletBase
    {
        /// <summary>
        /// An empty string passes ValidateNotNull and is treated as no filter, so all plugins are
        /// listed.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = false)]
        public string Identifier { get; set; }

        protected override PsConfigurationType ConfigurationType => PsConfigurationType.XmlTransform;
        protected virtual string ServiceName => null;

        protected override void ProcessRecordOverride()
        {
            var mgr = GetManager<XmlTransformPluginManager>(ServiceName);
            if (!string.IsNullOrEmpty(Identifier))
            {
                // The match is ordinal and ignores case, so an Identifier of "sign" finds a plugin
                // registered with "SIGN".
                var results = mgr.PluginInfos.Where(x => x.Identificators.Contains(Identifier, StringComparer.OrdinalIgnoreCase)).ToList();
                if (!results.Any())
                {
                    WriteWarning($"Не зарегистрировано ни одного преобразования с идентификатором {Identifier}.");
                    return;
                }

                // Passing true enumerates the list, so each matching plugin is written as a
                // separate pipeline object.
                WriteObject(results, true);
            }

            else if (mgr.PluginInfos.Any())
            {
                WriteObject(mgr.PluginInfos, true);
            }
            else
            {
                WriteWarning("Не зарегистрировано ни одного плагина.");
            }
        }
    }
}
