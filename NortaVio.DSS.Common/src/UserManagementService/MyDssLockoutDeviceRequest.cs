/*
 * Serialized request that names a key by Kid, with the Lock flag choosing between lock and unlock.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    using System.Runtime.Serialization;

    [DataContract]
    public class MyDssLockoutDeviceRequest
    {
        [DataMember]
        public string Kid { get; set; }
        [DataMember]
        public bool Lock { get; set; }
    }
}
