/*
 * Serialized request that pairs the key named by Kid with the certificate string in Crt.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    using System.Runtime.Serialization;

    [DataContract]
    public class MyDssAssignCertifiedKeyRequest
    {
        [DataMember]
        public string Kid { get; set; }

        [DataMember]
        public string Crt { get; set; }
    }
}
