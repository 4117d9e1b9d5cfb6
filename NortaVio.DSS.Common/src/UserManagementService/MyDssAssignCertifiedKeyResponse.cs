/*
 * Serialized response that returns the ActualUserId after a certified key is assigned.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    using System.Runtime.Serialization;

    [DataContract]
    public class MyDssAssignCertifiedKeyResponse
    {
        [DataMember]
        public string ActualUserId { get; set; }
    }
}
