/*
 * Default is 0, the value an unset field takes; User is 1, Admin 2 and Service 3.
 */
namespace NortaVio.DSS.Common.Notification.Enums
{
    public enum RecipientTypeEnum
    {
        Default=0,
        User=1,
        Admin,
        Service
    }


}
