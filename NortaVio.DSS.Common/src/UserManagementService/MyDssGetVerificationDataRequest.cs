/*
 * Serialized request that names, by Kid, the key whose verification data is wanted.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    using System.Runtime.Serialization;

    [DataContract]
    public class MyDssGetVerificationDataRequest
    {
        [DataMember]
        public string Kid { get; set; }
    }
}
