using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace NortaVio.DSS.Bootstrapper.Common
{
    /// <summary>
    /// Сведения о пакете бандла, собранные при обнаружении.
    /// </summary>
    public class PackageInfo
    {
        public PackageState State { get; set; }
        public string ProductCode { get; set; }
        public string DisplayName { get; set; }
        public RelatedOperation Operation { get; set; }
        public Version Version { get; set; } = new Version(0, 0, 0, 0);
    }

    /// <summary>
    /// Сведения о связанном бандле, найденном при обнаружении.
    /// </summary>
    public class BundleInfo
    {
        public Version Version { get; set; }
        public RelatedOperation Operation { get; set; }
        public RelationType RelationType { get; set; }
    }
}
