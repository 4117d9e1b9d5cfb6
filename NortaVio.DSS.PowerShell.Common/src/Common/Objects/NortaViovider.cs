/*
 * Output descriptions of configured providers. Most properties have internal setters, so only this
 * assembly fills them, while IsEnabled can be set publicly. Settings maps NortaVioviderParam keys
 * to string values, and NortaVioviderType names the assembly and type that implement a provider
 * kind along with a description.
 */
using NortaVio.DSS.Common.Cryptography.Enums;
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class NortaViovider
    {
        public string Name { get; internal set; }
        public int Type { get; internal set; }
        public Guid ID { get; internal set; }
        public bool IsEnabled { get; set; }
        public Guid GroupID { get; internal set; }
        public IReadOnlyDictionary<NortaVioviderParam, string> Settings { get; internal set; }
        public NortaVioviderType TypeDescription { get; internal set; }
        public string AdditionalInfo { get; internal set; }
    }

    public class NortaVioviderType
    {
        public int ID { get; internal set; }

        public string AssemblyName { get; internal set; }

        public string TypeName { get; internal set; }

        public string Description { get; internal set; }
    }
}
