/*
 * Event usage categories, each a separate bit, so categories can be OR-ed together; Unknown is
 * zero.
 */
namespace NortaVio.DSS.Common.Notification.Enums
{
    /// <summary>
    /// Типы событий.
    /// </summary>
    public enum EventUsageEnum
    {
        Unknown = 0x00,
        Internal = 0x01,
        User = 0x02,
        Operator = 0x04,
        Custom = 0x08,
        AuditOnly = 0x10,
    }
}
