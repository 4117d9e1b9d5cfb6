/*
 * Request that pairs a Uid with a Kid to ask for a new device's status.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    using System.Runtime.Serialization;

    public class MyDssGetNewDeviceStatusRequest
    {
        [DataMember]
        public string Uid { get; set; }
        
        [DataMember]
        public string Kid { get; set; }
    }
}
