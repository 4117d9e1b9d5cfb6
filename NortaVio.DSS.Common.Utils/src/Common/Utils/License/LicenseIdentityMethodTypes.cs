namespace NortaVio.DSS.Common.Utils.License
{
    /// <summary>
    /// Members take implicit values 0 to 3 in declaration order, so inserting or reordering members
    /// changes the numbers of those after it.
    /// </summary>
    public enum LicenseIdentityMethodTypes
    {
        /// <summary>
        /// Oблачная подпись
        /// </summary>
        CloudCsp,

        /// <summary>
        /// Сим-авторизация
        /// </summary>
        SimAuth,

        /// <summary>
        /// Профиль мобильного устройства (возможно более точно мобильная подпись)
        /// </summary>
        MobileAuth,

        /// <summary>
        /// Личный кабинет DSS 
        /// </summary>
        MyDssAuth
    }
}
