// Stand-in for the LightInject.Web package (not served by the registry here): only what 009's MvcServiceHostBuilder calls.
using System.Web;

namespace LightInject.Web
{
    /// <summary>
    /// Keeps the current scope of a container in the items of the current web request.
    /// </summary>
    public class PerWebRequestScopeManagerProvider : ScopeManagerProvider
    {
        protected override IScopeManager CreateScopeManager(IServiceFactory serviceFactory)
        {
            return new PerWebRequestScopeManager(serviceFactory);
        }

        private class PerWebRequestScopeManager : ScopeManager
        {
            private readonly string key;

            public PerWebRequestScopeManager(IServiceFactory serviceFactory) : base(serviceFactory)
            {
                key = "LightInject.Scope." + GetHashCode();
            }

            public override Scope CurrentScope
            {
                get { return (Scope)HttpContext.Current.Items[key]; }
                set { HttpContext.Current.Items[key] = value; }
            }
        }
    }
}
