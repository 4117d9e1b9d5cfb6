/*
 * Serialized request that pairs a Kid with an Alias string for a key assignment.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    using System.Runtime.Serialization;

    [DataContract]
    public class MyDssAssignKeyRequest
    {
        [DataMember]
        public string Kid { get; set; }

        [DataMember]
        public string Alias { get; set; }
    }
}
