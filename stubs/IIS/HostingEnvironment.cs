// Stand-in for System.Web.Hosting.HostingEnvironment as IIS/ASP.NET fills it for a hosted application
// (compiled into NortaVio.DSS.Common.Utils): Mono's System.Web lacks HostingEnvironment.ApplicationHost.
// The application ID is the one the host stores in the application domain (".appId",
// "/LM/W3SVC/<siteId>/ROOT/<application>"); the site ID is its fourth segment.
namespace System.Web.Hosting
{
    internal static class HostingEnvironment
    {
        public static string ApplicationID => (string)AppDomain.CurrentDomain.GetData(".appId");

        public static ApplicationHostInfo ApplicationHost => new ApplicationHostInfo();

        internal class ApplicationHostInfo
        {
            public string GetSiteID() => ApplicationID.Split('/')[3];
        }
    }
}
