using System.Security.Cryptography.X509Certificates;

namespace NortaVio.DSS.Identity.Extensions
{
    /// <summary>
    /// Extension methods for IDssUser.
    /// </summary>
    public static class DssUserExtensions
    {
        /// <summary>
        /// Признак анонимного пользователя.
        /// </summary>
        /// <param name="user">Пользователь.</param>
        /// <returns>True - анонимный пользователь. False - иначе.</returns>
        public static bool IsAnonymousDevice(this IDssUser user)
        {
            // A null user counts as not anonymous, so the method never throws.
            if (user == null)
            {
                return false;
            }

            return user is IAnonymousDevice;
        }
    }
}
