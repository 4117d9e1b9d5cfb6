/*
 * Decides whether a claims principal may use a marked class, method or interface. Access is
 * granted when All is set or when the principal is in at least one of the comma-separated roles.
 */
using System;
using System.Linq;
using System.Security.Claims;

namespace NortaVio.DSS.Common.Utils.WIF
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface)]
    public class DssAuthorizeAttribute : Attribute
    {

        private string _roles;
        private string[] _rolesSplit;

        public bool All { get; set; }

        public string Roles
        {
            get
            {
                return _roles;
            }
            set
            {
                _roles = value;
                // Setting Roles splits it at once, so the checks always use the latest value; for
                // example "Admin, Operators" becomes Admin and Operators.
                _rolesSplit = SplitString(_roles);
            }
        }

        public DssAuthorizeAttribute()
        {
            Roles = "Users";
            All = false; //Разрешен доступ только указанному списку ролей
        }
        private bool RolesContains(ClaimsPrincipal principal)
        {
            foreach (string r in _rolesSplit)
                if (principal.IsInRole(r))
                    return true;
            return false;
        }

        private static string[] SplitString(string original)
        {
            if (String.IsNullOrEmpty(original))
            {
                return new string[0];
            }

            var split = from piece in original.Split(new[] { "," },
                                 StringSplitOptions.RemoveEmptyEntries)
                        select piece.Trim();
            return split.ToArray();
        }

        public bool CheckAccess(ClaimsPrincipal principal)
        {
            // A Roles value made only of commas, such as ",,", passes this test but splits to no
            // roles, so the result is again just All.
            if (principal == null || String.IsNullOrEmpty(_roles))
                return All;  //Нет клаймов или авторизация не задана - вернуть доступ по умолчанию

            return All || RolesContains(principal);
        }
    }
}
