/*
 * Registers a new XML transform plugin. The cmdlet builds an XmlTransformInfo from the assembly,
 * class name and identifiers given on the command line. It hands that object to the
 * XmlTransformPluginManager chosen by ServiceName and writes whatever RegisterPlugin returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils.XmlTransforms;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Transforms
{
    public abstract class AddXmlTransformBaseCmd : PSCmdletBase
    {
        protected override PsConfigurationType ConfigurationType => PsConfigurationType.XmlTransform;
        /// <summary>
        /// Null unless a derived cmdlet overrides it; the value is passed to GetManager to pick
        /// which plugin manager is used.
        /// </summary>
        protected virtual string ServiceName => null;

        [Alias("a")]
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true)]
        public string Assembly { get; set; }

        [Alias("cs")]
        [ValidateNotNull]
        [Parameter(Mandatory = false)]
        public string Classname { get; set; }

        /// <summary>
        /// ValidateLength applies to each element, so every identifier must be 1 to 100 characters
        /// long.
        /// </summary>
        [Alias("i")]
        [ValidateLength(1, 100)]
        [Parameter(Mandatory = true)]
        public string[] Identifiers { get; set; }

        protected override void ProcessRecordOverride()
        {
            var mgr = GetManager<XmlTransformPluginManager>(ServiceName);
            // If Classname is omitted, ClassName stays null. Parameters always starts empty,
            // because no cmdlet parameter fills it.
            var newObj = new XmlTransformInfo
            {
                AssemblyName = Assembly,
                ClassName = Classname,
                Identificators = Identifiers.ToList(),
                Parameters = new Dictionary<string, string>()
            };

            var result = mgr.RegisterPlugin(newObj);
            WriteObject(result);
        }
    }
}
