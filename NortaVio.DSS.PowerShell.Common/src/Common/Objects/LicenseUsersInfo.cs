namespace NortaVio.DSS.PowerShell.Common.Objects
{
    /// <summary>
    /// Licence usage figures for users.
    /// </summary>
    public class LicenseUsersInfo
    {
        /// <summary>
        /// Количество закрепленных за лицензиями пользователей.
        /// </summary>
        public int AssignedUsersNumber { get; set; }
        
        /// <summary>
        /// Лимит количества пользователей, выданный в лицензиях.
        /// </summary>
        public string TotalUsersNumberLimit { get; set; }
    }
}
