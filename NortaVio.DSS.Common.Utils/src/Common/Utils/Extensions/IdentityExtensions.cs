using System;
using System.IO;
using System.Security.Claims;
using System.Security.Principal;

namespace NortaVio.DSS.Common.Utils.Extensions
{
    /// <summary>
    /// Значения утверждений (claims) субъекта DSS.
    /// </summary>
    public static class IdentityExtensions
    {
        private const string IssuerClaimType = "http://dss.nortavio.ru/identity/claims/issuer";
        private const string UserIdClaimType = "http://dss.nortavio.ru/identity/claims/userid";
        private const string DelegateUserIdClaimType = "http://dss.nortavio.ru/identity/claims/delegateuserid";
        private const string TokenIdClaimType = "jti";

        private static string ClaimValue(IIdentity identity, string claimType)
        {
            return (identity as ClaimsIdentity)?.FindFirst(claimType)?.Value;
        }

        /// <summary>
        /// Идентификатор адресата уведомления: делегированный пользователь, иначе сам субъект.
        /// </summary>
        public static string GetEffectiveAddresseeId(this IIdentity identity)
        {
            return ClaimValue(identity, DelegateUserIdClaimType)
                ?? ClaimValue(identity, UserIdClaimType)
                ?? identity.GetUid();
        }

        /// <summary>
        /// Идентификатор пользователя, от имени которого выполняется запрос: делегированный пользователь, иначе сам субъект.
        /// </summary>
        public static string GetDssEffectiveUserId(this ClaimsPrincipal principal)
        {
            return principal.FindFirst(DelegateUserIdClaimType)?.Value
                ?? principal.FindFirst(UserIdClaimType)?.Value;
        }

        /// <summary>
        /// Глобальный идентификатор субъекта (NameIdentifier).
        /// </summary>
        public static string GetUid(this IIdentity identity)
        {
            return ClaimValue(identity, ClaimTypes.NameIdentifier);
        }

        /// <summary>
        /// Роль субъекта в DSS.
        /// </summary>
        public static string GetDssRole(this IIdentity identity)
        {
            return ClaimValue(identity, ClaimTypes.Role);
        }

        /// <summary>
        /// Имя издателя (realm) из утверждения issuer.
        /// </summary>
        public static string GetIssuerName(this IIdentity identity)
        {
            return ClaimValue(identity, IssuerClaimType);
        }

        /// <summary>
        /// Имя издателя: утверждение issuer, иначе издатель утверждения NameIdentifier.
        /// </summary>
        public static string GetDssIssuerName(this ClaimsIdentity identity)
        {
            return identity.GetIssuerName() ?? identity.FindFirst(ClaimTypes.NameIdentifier)?.Issuer;
        }

        /// <summary>
        /// Идентификатор маркера доступа (сессии).
        /// </summary>
        public static string GetTokenId(this IIdentity identity)
        {
            return ClaimValue(identity, TokenIdClaimType);
        }

        /// <summary>
        /// Base64 двоичной формы <see cref="ClaimsIdentity"/> (WriteTo).
        /// </summary>
        public static string ToBase64String(this ClaimsIdentity identity)
        {
            using (var mem = new MemoryStream())
            using (var writer = new BinaryWriter(mem))
            {
                identity.WriteTo(writer);
                writer.Flush();
                return Convert.ToBase64String(mem.ToArray());
            }
        }

        /// <summary>
        /// <see cref="ClaimsIdentity"/> из строки <see cref="ToBase64String"/>.
        /// </summary>
        public static ClaimsIdentity From64String(this string base64)
        {
            using (var reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(base64))))
            {
                return new ClaimsIdentity(reader);
            }
        }
    }
}
