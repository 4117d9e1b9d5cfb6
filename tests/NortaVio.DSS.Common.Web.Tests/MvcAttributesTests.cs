using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using NortaVio.DSS.Common.Web.Attributes;
using Xunit;

namespace NortaVio.DSS.Common.Web.Tests
{
    public class MvcAttributesTests
    {
        public class HomeController : Controller
        {
            public ActionResult Index() => null;
        }

        /// <summary>Keeps the response headers the runtime sends, as a web server would.</summary>
        private class HeaderRecordingRequest : SimpleWorkerRequest
        {
            public readonly List<string> Headers = new List<string>();
            public HeaderRecordingRequest() : base("Index", "", TextWriter.Null) { }
            public override void SendKnownResponseHeader(int index, string value) => Headers.Add(GetKnownResponseHeaderName(index) + ": " + value);
            public override void SendUnknownResponseHeader(string name, string value) => Headers.Add(name + ": " + value);
        }

        static MvcAttributesTests()
        {
            // What a web host (xsp4, IIS) sets for the application domain; OutputCacheAttribute's page reads the web configuration.
            var domain = AppDomain.CurrentDomain;
            domain.SetData(".appDomain", "*");
            domain.SetData(".appId", "tests");
            domain.SetData(".appPath", domain.BaseDirectory);
            domain.SetData(".appVPath", "/");
            domain.SetData(".hostingVirtualPath", "/");
            domain.SetData(".hostingInstallDir", domain.BaseDirectory);
        }

        private static ControllerContext CreateControllerContext(HttpContext context) =>
            new ControllerContext(new HttpContextWrapper(context), new RouteData(), new HomeController());

        [Theory]
        [InlineData(typeof(NoCacheAttribute))]
        [InlineData(typeof(NoCacheMvcAttribute))]
        public void NoCacheActionSendsNoStore(Type attributeType)
        {
            var request = new HeaderRecordingRequest();
            var context = new HttpContext(request);
            HttpContext.Current = context;
            try
            {
                var filter = (OutputCacheAttribute)Activator.CreateInstance(attributeType);
                filter.OnResultExecuting(new ResultExecutingContext(CreateControllerContext(context), new EmptyResult()));
                context.Response.Flush();
            }
            finally
            {
                HttpContext.Current = null;
            }

            Assert.Contains(request.Headers, h => h.StartsWith("Cache-Control:") && h.Contains("no-store"));
        }

        [Theory]
        [InlineData(typeof(ForbiddenAuthorizeAttribute))]
        [InlineData(typeof(ForbiddenAuthorizeMvcAttribute))]
        public void SignedInUserWithoutRoleIsForbiddenAnonymousIsChallenged(Type attributeType)
        {
            ActionResult Authorize(string userName, string role)
            {
                var context = new HttpContext(new HttpRequest("", "https://localhost/Home/Index", ""), new HttpResponse(TextWriter.Null))
                {
                    User = new GenericPrincipal(new GenericIdentity(userName), new[] { role })
                };
                var controller = new ReflectedControllerDescriptor(typeof(HomeController));
                var filterContext = new AuthorizationContext(CreateControllerContext(context),
                    new ReflectedActionDescriptor(typeof(HomeController).GetMethod("Index"), "Index", controller));
                var filter = (AuthorizeAttribute)Activator.CreateInstance(attributeType);
                filter.Roles = "Administrators";
                filter.OnAuthorization(filterContext);
                return filterContext.Result;
            }

            Assert.Equal(403, Assert.IsType<HttpStatusCodeResult>(Authorize("operator", "Users")).StatusCode);
            Assert.Equal(401, Assert.IsType<HttpUnauthorizedResult>(Authorize("", "Users")).StatusCode);
            Assert.Null(Authorize("admin", "Administrators"));
        }
    }
}
