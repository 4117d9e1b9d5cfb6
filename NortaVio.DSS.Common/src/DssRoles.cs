/*
 * Role name constants, where each comma-joined value names two roles in one string, plus a map
 * from single role names to numeric ids.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.Common
{
    public static class DssRoles
    {
        public const string Admins = "Admins";
        public const string Users = "Users";
        public const string Audit = "Audit";
        public const string AdminsUsers = "Admins,Users";
        public const string Readonly = "Readonly";
        public const string AdminReadonly = "Admins,Readonly";
        public const string Powershell = "Powershell";

        /// <summary>
        /// Only the five single roles have ids. Combined strings such as AdminsUsers have no entry,
        /// and the dictionary is a public static field that callers can change.
        /// </summary>
        public static Dictionary<string, int> RoleToIdConverter = new Dictionary<string, int>
        {
            { Users, 1 },
            { Admins, 2 },
            { Audit, 3 },
            { Readonly, 4 },
            { Powershell, 5 }
        };
    }
}
