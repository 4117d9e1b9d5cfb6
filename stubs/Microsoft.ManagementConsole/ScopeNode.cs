// Stand-in for Microsoft.ManagementConsole.ScopeNode (MMC 3.0): a node of the console tree.
namespace Microsoft.ManagementConsole
{
    public partial class ScopeNode
    {
        public int ImageIndex { get; set; }

        public int SelectedImageIndex { get; set; }
    }
}
