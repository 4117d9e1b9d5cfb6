/*
 * Declares a WCF contract that returns a transaction token by id for a given user, with an
 * includeDocument flag, along with the token data contract it returns.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace NortaVio.DSS.Common.Service
{
    [ServiceContract(SessionMode = SessionMode.Allowed, Namespace = "http://dss.signing.example/services/2016/12/01")]
    public interface ITokenService
    {
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        DssTransactionToken GetTransactionToken(string tokenID, string userId, bool includeDocument);
    }

    /// <summary>
    /// On the wire this class is named DssToken, so renaming the class leaves the contract
    /// unchanged while editing Name does not.
    /// </summary>
    [DataContract(Name = "DssToken")]
    public class DssTransactionToken
    {
        [DataMember]
        public string ID { get; set; }
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public byte[] Document { get; set; }
        [DataMember]
        public DSSActions OperationCode { get; set; }
        [DataMember]
        public DateTime? CreationTime { get; set; }
        [DataMember]
        public bool HaveDocument { get; set; }
    }
}
