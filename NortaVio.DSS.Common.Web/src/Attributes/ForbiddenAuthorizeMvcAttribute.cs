/*
 * Authorization filter that treats unauthenticated users differently from authenticated users who
 * fail the user or role checks.
 */
using System.Net;
using System.Web.Mvc;

namespace NortaVio.DSS.Common.Web.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class ForbiddenAuthorizeMvcAttribute : AuthorizeAttribute
    {
        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            if (filterContext.HttpContext.User.Identity.IsAuthenticated)
            {
                // Signed-in users without the needed rights get 403 with a status description, not
                // a 401 that could send them back to login.
                filterContext.Result = new HttpStatusCodeResult(HttpStatusCode.Forbidden, "Недостаточно прав для выполнения данной операции.");
            }
            else
            {
                // Anonymous users get the standard 401 result.
                base.HandleUnauthorizedRequest(filterContext);
            }
        }
    }
}
