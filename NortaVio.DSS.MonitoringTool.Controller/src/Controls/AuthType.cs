/*
 * Models authentication choices as three fixed instances, each holding only the label that
 * ToString returns.
 */
using System;

namespace NortaVio.DSS.MonitoringTool.Controller.Controls
{
    public sealed class AuthType
    {
        private readonly String displayname;

        public static readonly AuthType Windows = new AuthType("Windows аутентификация");
        public static readonly AuthType UserCreds = new AuthType("Имя пользователя и пароль");
        public static readonly AuthType NoCreds = new AuthType("Без аутентификации");

        /// <summary>
        /// Private, so these three fields are the only instances, and comparisons work by reference
        /// since Equals is not overridden.
        /// </summary>
        private AuthType(String displayname)
        {
            this.displayname = displayname;
        }

        public override String ToString()
        {
            return displayname;
        }
    }
}
