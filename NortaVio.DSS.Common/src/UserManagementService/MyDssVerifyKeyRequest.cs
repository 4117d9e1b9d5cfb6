/*
 * Serialized request that carries a Kid, a Nonce and a ProfileHmac string for key verification.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    using System.Runtime.Serialization;

    [DataContract]
    public class MyDssVerifyKeyRequest
    {
        [DataMember]
        public string Kid { get; set; }
        [DataMember]
        public string Nonce { get; set; }
        [DataMember]
        public string ProfileHmac { get; set; }
    }
}
