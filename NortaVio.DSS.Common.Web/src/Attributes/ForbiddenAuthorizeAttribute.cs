#region Using Directives

using System.Net;
using System.Web.Mvc;

#endregion

namespace NortaVio.DSS.Common.Web.Attributes {
    /// <summary>
    /// Специализированный вариант <see cref="AuthorizeAttribute"/> для предоставления
    /// доступа к контроллерам и методам действий. Возвращает статус 403 для запросов,
    /// для которых имя пользователя не прошло проверку подлинности вместо статуса 401.
    /// </summary>
    public class ForbiddenAuthorizeAttribute : AuthorizeAttribute {
        /// <summary>
        /// Processes HTTP requests that fail authorization.
        /// </summary>
        /// <param name="filterContext">Encapsulates the information for using
        /// <see cref="AuthorizeAttribute" />. The
        /// <paramref name="filterContext" /> object contains the controller, HTTP context,
        /// request context, action result, and route data.</param>
        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext) {
            // Signed-in users who lack the role or name required get 403, since a 401 would only
            // trigger another login challenge they cannot pass.
            if (filterContext.HttpContext.User.Identity.IsAuthenticated) {
                filterContext.Result = new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            else {
                // Anonymous requests still take the base path and get 401, which lets the
                // authentication module challenge them.
                base.HandleUnauthorizedRequest(filterContext);
            }
        }
    }
}
