// Stand-in for Microsoft.AspNet.Web.Optimization (System.Web.Optimization, not served by the registry here): only what
// 009's MvcServiceHostBuilder calls. It keeps the bundles and their virtual paths; rendering is not stood in.
using System.Collections.Generic;

namespace System.Web.Optimization
{
    public class Bundle
    {
        public Bundle(string virtualPath)
        {
            Path = virtualPath;
        }

        public string Path { get; }

        public IList<string> IncludedVirtualPaths { get; } = new List<string>();

        public Bundle Include(params string[] virtualPaths)
        {
            foreach (var virtualPath in virtualPaths)
            {
                IncludedVirtualPaths.Add(virtualPath);
            }
            return this;
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath) { }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath) { }
    }

    public class BundleCollection : List<Bundle>
    {
    }

    public static class BundleTable
    {
        public static BundleCollection Bundles { get; } = new BundleCollection();
    }
}
