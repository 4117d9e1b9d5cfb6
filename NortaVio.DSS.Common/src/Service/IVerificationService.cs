using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Operation names must stay unique within this contract. An overload with the same name would
    /// need an explicit OperationContract Name, so the variants are told apart by their Detached,
    /// All and Ex suffixes.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed, Namespace = "http://dss.signing.example/services/2015/04/")]
    public interface IVerificationService
    {
        /// <summary>
        /// The null default for verifyParams applies only to callers compiled against this
        /// interface. Generated proxies send whatever the caller passes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        SignersInfo GetSignersInfo(SignatureType signatureType, byte[] document, Dictionary<VerifyParams, string> verifyParams = null);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        VerificationResult VerifySignature(SignatureType signatureType, byte[] document, Dictionary<VerifyParams, string> verifyParams = null);

        /// <summary>
        /// Returns a list of results, whereas VerifySignature returns a single one.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        IList<VerificationResult> VerifySignatureAll(SignatureType signatureType, byte[] document, Dictionary<VerifyParams, string> verifyParams = null);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        VerificationResult VerifyDetachedSignature(SignatureType signatureType, byte[] document, byte[] signature, Dictionary<VerifyParams, string> verifyParams = null);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        IList<VerificationResult> VerifyDetachedSignatureAll(SignatureType signatureType, byte[] document, byte[] signature, Dictionary<VerifyParams, string> verifyParams = null);

        /// <summary>
        /// verifyParams has no default here or in VerifyRawSignature, so compiled callers must pass
        /// it, possibly as null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        VerificationResult VerifyGost34102001(byte[] certificate, byte[] signature, byte[] data, Dictionary<VerifyParams, string> verifyParams);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        VerificationResult VerifyRawSignature(byte[] certificate, byte[] signature, byte[] data, Dictionary<VerifyParams, string> verifyParams);

        /// <summary>
        /// Verify and extract signature(s) from document.
        /// Results contain additional information (such as signed data). 
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        VerificationResultEx VerifySignatureEx(SignatureType signatureType, byte[] document, Dictionary<VerifyParams, string> verifyParams = null);

        /// <summary>
        /// Verify and extract signature(s) from document.
        /// Results contain additional information (such as signed data). 
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        IList<VerificationResultEx> VerifySignatureAllEx(SignatureType signatureType, byte[] document, Dictionary<VerifyParams, string> verifyParams = null);

        /// <summary>
        /// Verify and extract detached signature(s) from document.
        /// Results contain additional information (such as signed data). 
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        VerificationResultEx VerifyDetachedSignatureEx(SignatureType signatureType,
            byte[] document, byte[] signature, Dictionary<VerifyParams, string> verifyParams = null);

        /// <summary>
        /// Verify and extract detached signature(s) from document.
        /// Results contain additional information (such as signed data). 
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        IList<VerificationResultEx> VerifyDetachedSignatureAllEx(SignatureType signatureType,
            byte[] document, byte[] signature, Dictionary<VerifyParams, string> verifyParams = null);
        /// <summary>
        /// Extract certificate information
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        VerificationResult VerifyCertificate(byte[] certificate);

        /// <summary>
        /// Returns VsPolicy. GetPolicy on the other contracts returns DSSPolicy or UmsPolicy, so
        /// the same operation name yields a different type on each service.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        VsPolicy GetPolicy();
    }
}
