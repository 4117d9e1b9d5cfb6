/*
 * Lists push delivery kinds with explicit integer values, zero being None.
 */
namespace NortaVio.DSS.Common.Notification.Enums
{
    public enum PushTypeEnum
    {
        None = 0,
        APN = 1,
        FCM = 2,
        HMS = 3,
        MFM = 4,
        Http = 5,
        Grpc = 6,
        ExternalPush = 7,
    }
}
