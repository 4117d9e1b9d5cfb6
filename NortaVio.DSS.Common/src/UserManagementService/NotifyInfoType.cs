namespace NortaVio.DSS.Common.UserManagementService
{
    /// <summary>
    /// Тип адреса получателя оповещения.
    /// </summary>
    public enum NotifyInfoType
    {
        Phone,
        Email,
        MyDssPushAddress
    }
}
