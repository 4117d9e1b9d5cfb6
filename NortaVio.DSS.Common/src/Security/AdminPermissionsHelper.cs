using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using Microsoft.Win32;

namespace NortaVio.DSS.Common.Security
{
    /// <summary>
    /// Проверки прав администратора текущего процесса и пользователя.
    /// </summary>
    public static class AdminPermissionsHelper
    {
        private const string AdministratorsSid = "S-1-5-32-544";

        /// <summary>
        /// Включен ли контроль учетных записей (UAC).
        /// </summary>
        public static bool IsUACEnabled()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", false))
            {
                return key != null && System.Convert.ToInt32(key.GetValue("EnableLUA", 0)) != 0;
            }
        }

        /// <summary>
        /// Входит ли пользователь в группу Администраторы; при UAC группа в маркере без повышения есть только как запрещающая.
        /// </summary>
        public static bool IsUserInAdminGroup()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator)
                    || identity.Claims.Any(c => c.Type == ClaimTypes.DenyOnlySid && c.Value == AdministratorsSid);
            }
        }

        /// <summary>
        /// Запущен ли процесс с правами администратора.
        /// </summary>
        public static bool IsRunAsAdmin()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
