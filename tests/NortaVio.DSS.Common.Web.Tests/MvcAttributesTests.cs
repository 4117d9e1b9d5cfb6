/*
 * Runs the web attributes against real System.Web request objects. The static constructor sets the
 * application domain data a web host would set. A SimpleWorkerRequest subclass records response
 * headers and fakes HTTPS and a client certificate, and helpers build controller and authorization
 * contexts for the nested HomeController. The tests check that both no-cache attributes send
 * Cache-Control no-store. They also check that the authorize attributes answer 403 to a signed-in
 * user without the role and 401 to an anonymous one. Finally, they check that RequireMutualHttps
 * rejects plain HTTP and a missing certificate with sub-status codes and skips anonymous actions.
 */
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
        /// <summary>
        /// The actions only give the filters methods to describe; their results are never used.
        /// </summary>
        public class HomeController : Controller
        {
            public ActionResult Index() => null;

            /// <summary>
            /// AllowAnonymous on Public lets a test check that RequireMutualHttps skips such
            /// actions.
            /// </summary>
            [AllowAnonymous]
            public ActionResult Public() => null;
        }

        /// <summary>Keeps the response headers the runtime sends, as a web server would.</summary>
        private class HeaderRecordingRequest : SimpleWorkerRequest
        {
            public readonly List<string> Headers = new List<string>();
            private readonly bool secure;
            private readonly byte[] clientCertificate;

            /// <summary>
            /// Output is discarded to TextWriter.Null; only the headers are kept.
            /// </summary>
            public HeaderRecordingRequest(bool secure = false, byte[] clientCertificate = null) : base("Index", "", TextWriter.Null)
            {
                this.secure = secure;
                this.clientCertificate = clientCertificate;
            }

            public override bool IsSecure() => secure;
            /// <summary>
            /// A missing certificate is reported as an empty array rather than null.
            /// </summary>
            public override byte[] GetClientCertificate() => clientCertificate ?? new byte[0];
            /// <summary>
            /// Reporting CERT_FLAGS as 1 when a certificate is given marks it as present to
            /// HttpRequest.ClientCertificate; every other variable comes from the base request.
            /// </summary>
            public override string GetServerVariable(string name) =>
                name == "CERT_FLAGS" && clientCertificate != null ? "1" : base.GetServerVariable(name);
            /// <summary>
            /// Known headers arrive as an index, which is turned into the header name for the
            /// recorded line.
            /// </summary>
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

        /// <summary>
        /// Each context gets an empty RouteData and a new HomeController.
        /// </summary>
        private static ControllerContext CreateControllerContext(HttpContext context) =>
            new ControllerContext(new HttpContextWrapper(context), new RouteData(), new HomeController());

        /// <summary>
        /// The descriptor reflects the named HomeController method, so attributes on that method,
        /// such as AllowAnonymous, are visible to the filter.
        /// </summary>
        private static AuthorizationContext CreateAuthorizationContext(HttpContext context, string action = "Index") =>
            new AuthorizationContext(CreateControllerContext(context), new ReflectedActionDescriptor(
                typeof(HomeController).GetMethod(action), action, new ReflectedControllerDescriptor(typeof(HomeController))));

        [Theory]
        [InlineData(typeof(NoCacheAttribute))]
        [InlineData(typeof(NoCacheMvcAttribute))]
        public void NoCacheActionSendsNoStore(Type attributeType)
        {
            var request = new HeaderRecordingRequest();
            var context = new HttpContext(request);
            // OutputCacheAttribute works through the current context, so it is set here and
            // cleared in finally so that later tests start without one.
            HttpContext.Current = context;
            try
            {
                var filter = (OutputCacheAttribute)Activator.CreateInstance(attributeType);
                filter.OnResultExecuting(new ResultExecutingContext(CreateControllerContext(context), new EmptyResult()));
                // Flush makes the response send its headers to the worker request, where they are
                // recorded.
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
                // A plain HttpRequest for an https URL, with the user set on the context; an empty
                // user name gives an unauthenticated identity.
                var context = new HttpContext(new HttpRequest("", "https://localhost/Home/Index", ""), new HttpResponse(TextWriter.Null))
                {
                    User = new GenericPrincipal(new GenericIdentity(userName), new[] { role })
                };
                var filterContext = CreateAuthorizationContext(context);
                var filter = (AuthorizeAttribute)Activator.CreateInstance(attributeType);
                // Only Administrators is allowed, so the Users role is refused, and a null Result
                // means access was granted.
                filter.Roles = "Administrators";
                filter.OnAuthorization(filterContext);
                return filterContext.Result;
            }

            // Signed in but lacking the role gives 403 instead of the default 401, while an
            // anonymous user still gets 401.
            Assert.Equal(403, Assert.IsType<HttpStatusCodeResult>(Authorize("operator", "Users")).StatusCode);
            Assert.Equal(401, Assert.IsType<HttpUnauthorizedResult>(Authorize("", "Users")).StatusCode);
            Assert.Null(Authorize("admin", "Administrators"));
        }

        [Fact]
        public void MutualHttpsRejectsPlainHttpAndMissingClientCertificateWithSubStatus()
        {
            string Authorize(bool secure, byte[] clientCertificate, string action = "Index")
            {
                // The recording request decides IsSecure and the client certificate, and the user
                // is anonymous with no roles.
                var context = new HttpContext(new HeaderRecordingRequest(secure, clientCertificate))
                {
                    User = new GenericPrincipal(new GenericIdentity(""), new string[0])
                };
                var filterContext = CreateAuthorizationContext(context, action);
                new RequireMutualHttps().OnAuthorization(filterContext);
                // A null Result means the filter let the request through; otherwise the result is
                // executed, so the status and sub-status are set on the response.
                if (filterContext.Result == null)
                    return "passed";
                filterContext.Result.ExecuteResult(filterContext);
                // For example, status 403 with sub-status 4 comes back as 403.4.
                return context.Response.StatusCode + "." + context.Response.SubStatusCode;
            }

            // A self-signed client certificate (EC P-256, CN=client), DER.
            var certificate = Convert.FromBase64String(
                "MIIBeTCCAR+gAwIBAgIUYdWnfSvEi098DBpdhlTCf2HtppgwCgYIKoZIzj0EAwIwETEPMA0GA1UEAwwGY2xpZW50MCAXDTI2MTIxNDA2MzgxN1oYDzIxMjYxMTIwMDYzODE3WjARMQ8wDQYDVQQDDAZjbGllbnQwWTATBgcqhkjOPQIBBggqhkjOPQMBBwNCAAR9dWuRWtDdDJGONnpJd1NLK10G03iS9aMVuLAiovxpD9LJIHWF0a/4xKpFyKyya2+e1Tk2wMSdFmkOB/6SpGXAo1MwUTAdBgNVHQ4EFgQU4ZsXAWjAf06Uw9CwsmCy+/nodXcwHwYDVR0jBBgwFoAU4ZsXAWjAf06Uw9CwsmCy+/nodXcwDwYDVR0TAQH/BAUwAwEB/zAKBggqhkjOPQQDAgNIADBFAiEA8hkGyg59S/2lwQhNVtkKttGhKh9ow2cRnsJj/tPlVDgCIBVYCmtIdPbg0yhWVyV/Oo4h/dkxr1DkSJCiTSVnoVxs");

            Assert.Equal("403.4", Authorize(false, null));
            Assert.Equal("403.7", Authorize(true, null));
            // The certificate is matched with the user's claim only once the user is signed in (GOST hash: CSP only).
            Assert.Equal("passed", Authorize(true, certificate));
            // The AllowAnonymous action passes even over plain HTTP without a certificate.
            Assert.Equal("passed", Authorize(false, null, "Public"));
        }
    }
}
