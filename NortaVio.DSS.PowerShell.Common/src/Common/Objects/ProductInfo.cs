/*
 * A plain data object for a product's install state, version and type; ProductType is the enum
 * imported statically from MsiManager, and InstallDate is kept as text.
 */
using static NortaVio.DSS.Common.Utils.MsiManager;
using System;

namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class ProductInfo
    {
        public bool IsInstalled { get; set; }
        public Version Version { get; set; }
        public string InstallDate { get; set; }
        public ProductType ProductType { get; set; }
    }
}
