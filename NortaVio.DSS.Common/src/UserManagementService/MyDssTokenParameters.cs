/*
 * Member names, through ToString, become the DictionaryExtensions map keys, so renaming a member
 * changes its key and existing maps would no longer match.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    public enum MyDssTokenParameters
    {
        Msisdn,
        Email,
        DeviceFingerprint,
        DeviceName,
        PushAddress,
        OsType,
        OsVersion,
        DeviceModel,
        Locale,
        TimeZoneUTCOffset,
        AppVersion,
        IMEI,
        DeviceFingerprintRequired,
        ProfileId,
        CreationType,
        TempUserName,
        Alias,
        SystemId
    }
}
