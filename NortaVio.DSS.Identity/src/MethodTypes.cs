namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Идентификаторы (URI) методов аутентификации, требующих лицензии (значение <see cref="IAuthenticationMethod.Type"/>).
    /// </summary>
    public static class MethodTypes
    {
        /// <summary>
        /// Мобильное приложение (myDSS).
        /// </summary>
        public const string Mobile = "http://dss.nortavio.ru/identity/authenticationmethod/mobile";

        /// <summary>
        /// DSS Client.
        /// </summary>
        public const string MyDss = "http://dss.nortavio.ru/identity/authenticationmethod/mydss";
    }
}
