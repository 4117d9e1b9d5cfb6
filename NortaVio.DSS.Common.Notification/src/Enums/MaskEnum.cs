/*
 * Each member is a distinct bit from 1 to 32, paired as Editable and Default for user notify,
 * admin notify and audit; for example UserNotifyEditable | UserNotifyDefault is 3.
 */
namespace NortaVio.DSS.Common.Notification.Enums
{
    [System.Flags]
    public enum MaskEnum
    {
        UserNotifyEditable = 1,
        UserNotifyDefault = 1 << 1,
        AdminNotifyEditable = 1 << 2,
        AdminNotifyDefault = 1 << 3,
        AuditEnabledEditable = 1 << 4,
        AuditEnabledDefault = 1 << 5
    }
}
