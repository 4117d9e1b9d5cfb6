/*
 * Serialized request that names one key by its Kid for approval.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    using System.Runtime.Serialization;

    [DataContract]
    public class MyDssApproveKeyRequest
    {
        [DataMember]
        public string Kid { get; set; }
    }
}
