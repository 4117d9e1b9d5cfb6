#region Using Directives

using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;

using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.Common.Web.Results;

#endregion

namespace NortaVio.DSS.Common.Web.Attributes {        
    /// <summary>
    /// Представляет класс атрибута фильтра авторизации, который предоставляет
    /// запросы с SSL-каналом и с клиентским сертификатом.
    /// Это обертка для встроенного фильтра <see cref="RequireHttpsAttribute"/>
    /// </summary>
    /// <seealso cref="RequireHttpsAttribute" />
    public class RequireMutualHttps : RequireHttpsAttribute {
        /// <summary>
        /// Тип атрибута анонимного доступа.
        /// </summary>
        private static readonly Type AllowAnonymousAttributeType = typeof(AllowAnonymousAttribute);

        /// <summary>
        /// Вызывается при авторизации контроллера. Может перегружаться потомками.
        /// </summary>
        /// <param name="filterContext">Контекст запроса.</param>
        public override void OnAuthorization(AuthorizationContext filterContext) {
            // Actions or controllers marked AllowAnonymous skip every check below, including the
            // TLS check.
            if (IsAnonymousAccessAllowed(filterContext)) {
                return;
            }
            // The checks run in order: TLS first, then the certificate is present, then the
            // thumbprint match, and each failure has its own sub-status of 4, 7 or 8.
            if (!filterContext.RequestContext.HttpContext.Request.IsSecureConnection) {
                filterContext.Result = new DssHttpStatusCodeResult(HttpStatusCode.Forbidden, 4);
                return;
            }
            HttpClientCertificate clientCertificate = filterContext.HttpContext.Request.ClientCertificate;
            // A request with no certificate, or with empty certificate bytes, fails here before
            // any parsing is attempted.
            if ((clientCertificate == null) || CommonUtil.IsNullOrEmpty(clientCertificate.Certificate)) {
                // Клиентский сертификат не предоставлен.
                filterContext.Result = new DssHttpStatusCodeResult(HttpStatusCode.Forbidden, 7);
                return;
            }
            var certificate = new X509Certificate2(clientCertificate.Certificate);
            IIdentity identity = filterContext.HttpContext.User.Identity;
            // Unauthenticated requests pass with just a valid certificate; rejecting them is left
            // to the authorization filters that run afterwards.
            if (!identity.IsAuthenticated) {
                return;
            }
            string clientIdentityThumbprint = identity.GetClaimValue(
                "http://dss.nortavio.ru/identity/claims/gost-thumbprint");
            string clientThumbprint = certificate.GetGost341194CertHash();
            // The thumbprint from the claim must be present and equal to the certificate hash, and
            // the comparison is ordinal and case-sensitive; a missing claim on either side ends in
            // rejection.
            if ((clientIdentityThumbprint != null)
                && (clientThumbprint != null)
                && (clientIdentityThumbprint.Equals(clientThumbprint))) {
                return;
            }
            filterContext.Result = new DssHttpStatusCodeResult(
                HttpStatusCode.Forbidden,
                8,
                "The client certificate provided does not match the client certificate registered in user profile.");
        }

        /// <summary>
        /// Когда переопределено в производном классе, обрабатывает запросы, сделанные через
        /// протокол, отличный или противоположный <see cref="F:System.Uri.UriSchemeHttps" />.
        /// </summary>
        /// <param name="filterContext">Контекст запроса.</param>
        /// <inheritdoc />
        protected override void HandleNonHttpsRequest(AuthorizationContext filterContext) {
            // Plain HTTP is refused with 403 instead of the base class's redirect to HTTPS.
            filterContext.Result = new HttpStatusCodeResult(HttpStatusCode.Forbidden);
        }

        /// <summary>
        /// Анонимный доступ к контроллеру или методу контроллера для действий разрешен, если
        /// хотя бы на методе или на контроллере присутствует атрибут <see cref="AllowAnonymousAttribute">
        /// </see>
        /// </summary>
        /// <param name="filterContext">Контекст запроса.</param>
        /// <returns><c>true</c> - анонимный доступ к контроллеру или методу контроллера для
        /// действий разрешен, <c>false</c> - нет.</returns>
        protected virtual bool IsAnonymousAccessAllowed(AuthorizationContext filterContext) {
            return filterContext.ActionDescriptor.IsDefined(AllowAnonymousAttributeType, false)
                || filterContext.ActionDescriptor.ControllerDescriptor.IsDefined(AllowAnonymousAttributeType, false);
        }
    }
}
