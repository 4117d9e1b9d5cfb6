using System.Security.Claims;

namespace NortaVio.DSS.Common.Interfaces
{
    /// <summary>
    /// Источник удостоверения пользователя, от имени которого выполняется текущий запрос.
    /// </summary>
    public interface IUserIdentityProvider
    {
        /// <summary>
        /// Удостоверение текущего пользователя.
        /// </summary>
        ClaimsIdentity User { get; }
    }
}
