/*
 * Numbering starts at SMS = 1, so zero matches no member; Push is 9 and ExternalPush 10.
 */
namespace NortaVio.DSS.Common.Notification.Enums
{
    public enum PluginTypeEnum
    {
        SMS=1,
        Email,
        Formatter,
        Audit,
        SimAuth,
        Ota,
        AuthenticationResult,
        APN,
        FCM = 8,
        Push,
        ExternalPush
    }
}
