/*
 * Holds the three parameter-name strings for a registration callback: user id, device type and key
 * version.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    public static class MobileAuthRegCallbackParameters
    {
        public static string UserIdParam = "user_id";
        public static string DeviceTypeParam = "device_type";
        public static string KeyVersionParam = "key_version";
    }
}
