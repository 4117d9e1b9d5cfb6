/*
 * Data contracts exchanged by the signing service: certificate verification results and verifier
 * settings, signer and signature-type descriptions, service and CA policies, access tokens, and
 * argument sets for pre-sign, post-sign and signature enhancement. Most of them are property bags
 * marked for DataContractSerializer. The only logic is three constructors, which set defaults or
 * parse numbers, and one obsolete policy property fixed to a constant.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Reflection;
using NortaVio.DSS.Common.WebService;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public class CertificateVerificationPluginResult
    {
        [DataMember]
        public bool bResult;

        [DataMember]
        public List<string> ErrorsList;
    }

    /// <summary>
    /// Adds to the plugin's own outcome the assembly that produced it and that plugin's
    /// description.
    /// </summary>
    [DataContract]
    public class CertificateVerificationResult : CertificateVerificationPluginResult
    {
        [DataMember]
        public string AssemblyName;

        [DataMember]
        public string PluginDescription;
    }

    [DataContract]
    public class SignerInfo
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string ParentId { get; set; }

        [DataMember]
        public int Index { get; set; }

        /// <summary>
        /// Certificate details of the signer, keyed by CertificateInfoParams.
        /// </summary>
        [DataMember]
        public Dictionary<CertificateInfoParams, string> SignerCertificateInfo { get; set; }
    }

    [DataContract]
    public class AdditionalSignedDocumentInfo
    {
        [DataMember]
        public byte[] Content { get; set; }
    }

    [DataContract]
    public class SignersInfo
    {
        /// <summary>
        /// Starts with an empty signer list and empty additional info. DataContractSerializer does
        /// not run constructors when it deserializes, so received instances can still have null
        /// members.
        /// </summary>
        public SignersInfo()
        {
            SignerInfoList = new List<SignerInfo>();
            AdditionalInfo = new AdditionalSignedDocumentInfo();
        }

        [DataMember]
        public IList<SignerInfo> SignerInfoList { get; set; }

        [DataMember]
        public AdditionalSignedDocumentInfo AdditionalInfo { get; set; }
    }

    [DataContract]
    public class SignatureTypeDescription
    {
        [DataMember]
        public SignatureType SignatureType { get; set; }

        [DataMember]
        public IList<string> FileExtensions { get; set; }
    }

    [DataContract]
    public class CertificateVerifier
    {
        [DataMember]
        public Int32 ID { get; set; }

        [DataMember]
        public string ClassName { get; set; }

        [DataMember]
        public string AssemblyName { get; set; }

        [DataMember]
        public string PluginDescription { get; set; }

        [DataMember]
        public bool CheckByDefaultRequired { get; set; }

        /// <summary>
        /// Name/value settings handed to the verifier.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Parameters { get; set; }
    }

    [DataContract]
    public class VsPolicy
    {
        /// <summary>
        /// Superseded by SignatureDescriptions, which also lists the file extensions for each
        /// signature type.
        /// </summary>
        [DataMember]
        [Obsolete("Use SignatureDescriptions instead")]
        public IList<SignatureType> AllowedSignatureTypes { get; set; }

        [DataMember]
        public IList<SignatureTypeDescription> SignatureDescriptions { get; set; }
    }

    [DataContract]
    public class VsPolicyRest
    {
        [DataMember]
        public IList<SignatureTypeDescription> SignatureDescriptions { get; set; }
        [DataMember]
        public List<CertificateVerifier> CertificateVerifiers { get; set; }
    }

    [DataContract]
    public class DSSLitePolicy
    {
        [DataMember]
        public IList<SignatureType> AllowedSignatureTypes { get; set; }

        [DataMember]
        public IList<TspService> TspServices { get; set; }
    }

    [DataContract]
    public class DssToken
    {
        /// <summary>
        /// The Order values fix the element order in the serialized form, Id first and Document
        /// last; renumbering them changes the wire format.
        /// </summary>
        [DataMember(Order = 0)]
        public string Id { get; set; }
        [DataMember(Order = 1)]
        public DSSActions OperationType { get; set; }
        [DataMember(Order = 2)]
        public string UserId { get; set; }
        [DataMember(Order = 3)]
        public DateTime Expire { get; set; }
        [DataMember(Order = 4)]
        public Dictionary<string, string> AdditionalParameters { get; set; }
        [DataMember(Order = 5)]
        public byte[] Document { get; set; }
    }

    [DataContract]
    public class DssNortaVioviderInfo
    {
        /// <summary>
        /// Both arguments go through int.Parse, so null throws ArgumentNullException and text such
        /// as "abc" throws FormatException. For example, "80" and "1" give ProvType 80 and Priority
        /// 1.
        /// </summary>
        public DssNortaVioviderInfo(string provType, string priority)
        {
            ProvType = int.Parse(provType);
            Priority = int.Parse(priority);
        }

        [DataMember]
        public int ProvType { get; set; }
        /// <summary>
        /// Carries no DataMember attribute, so it is not serialized and reads as 0 after
        /// deserialization.
        /// </summary>
        public int Priority { get; set; }
    }

    [DataContract]
    public class DSSRestCAPolicy : DSSCAPolicy
    {
        /// <summary>
        /// ShowInUi defaults to true only for objects built in code; a deserialized instance takes
        /// the value from the data, or false when the value is absent.
        /// </summary>
        public DSSRestCAPolicy()
        {
            ShowInUi = true;
        }

        [DataMember]
        public IDictionary<string, List<DssNortaVioviderInfo>> NortaVioviderInfos { get; set; }

        [DataMember]
        public bool ShowInUi { get; set; }

        [DataMember]
        public IList<CertExtensionData> ExtensionsPolicy { get; set; }
    }

    [DataContract]
    public class DSSRestPolicy
    {
        [DataMember]
        public List<DSSRestCAPolicy> CAPolicy { get; set; }
        [DataMember]
        public List<DSSCSPPolicy> CSPsPolicy { get; set; }
        [DataMember]
        public IList<DSSAction> ActionPolicy { get; set; }
        [DataMember]
        public PinCodeMode PinCodeMode { get; set; }
        [DataMember]
        public IList<TspService> TspServices { get; set; }
        [DataMember]
        public bool AllowThirdPartyTsp { get; set; }
        [DataMember]
        public bool AllowHashSigning { get; set; }

        /// <summary>
        /// Kept only to keep the member in the contract: the getter always returns MfaPolicy.NotSet
        /// and the setter discards whatever is assigned.
        /// </summary>
        [Obsolete]
        [DataMember]
        public MfaPolicy TransactionConfirmation { get { return MfaPolicy.NotSet; } set { return; } }
        [DataMember]
        public IList<SignatureType> AllowedSignatureTypes { get; set; }
    }

    [DataContract]
    public class DSSRestPolicyEx : DSSRestPolicy
    {
        /// <summary>
        /// Adds the permitted service types to the REST policy.
        /// </summary>
        [DataMember]
        public ServiceType AllowedServiceTypes { get; set; }
    }

    [DataContract]
    public class PreSignArgs
    {
        /// <summary>
        /// Name fixes camelCase element names on the wire regardless of the property names, and the
        /// other argument classes follow the same rule.
        /// </summary>
        [DataMember(Name = "document")]
        public byte[] Document { get; set; }

        [DataMember(Name = "signatureType")]
        public SignatureType SignatureType { get; set; }

        [DataMember(Name = "rawCertificate")]
        public byte[] RawCertificate { get; set; }

        [DataMember(Name = "signatureParams")]
        public Dictionary<SignatureParams, string> SignatureParams { get; set; }
    }

    [DataContract]
    public class PostSignArgs
    {
        /// <summary>
        /// Refers to an object kept between the pre-sign and post-sign steps.
        /// </summary>
        [DataMember(Name = "cacheObjectId")]
        public string CacheObjectId { get; set; }

        [DataMember(Name = "signedHashValue")]
        public byte[] SignedHashValue { get; set; }

        [DataMember(Name = "signatureValue")]
        public byte[] SignatureValue { get; set; }

        [DataMember(Name = "signatureType")]
        public SignatureType SignatureType { get; set; }

        [DataMember(Name = "signatureParams")]
        public Dictionary<SignatureParams, string> SignatureParams { get; set; }
    }

    [DataContract]
    public class EnhanceSignatureArgs
    {
        [DataMember(Name = "document")]
        public byte[] Document { get; set; }

        [DataMember(Name = "signatureType")]
        public SignatureType SignatureType { get; set; }

        [DataMember(Name = "signatureParams")]
        public Dictionary<SignatureParams, string> SignatureParams { get; set; }
    }

    /// <summary>
    /// Plain class with no serialization attributes, pairing an IdType with its value.
    /// </summary>
    public class TransactionID
    {
        public IdType Type { get; set; }

        public string Value { get; set; }
    }

    [DataContract]
    public class SubjectNameComponent
    {
        [DataMember]
        public bool IsRequired { get; set; }

        [DataMember]
        public int Order { get; set; }

        [DataMember]
        public string OID { get; set; }

        [DataMember]
        public string Name { get; set;}

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string StringIdentifier { get; set; }
    }

    /// <summary>
    /// Plain result object: IsValid gives the outcome, ErrorDescription explains a failure and
    /// Remaining carries a count set by whoever builds it.
    /// </summary>
    public class ValidatePinResult
    {
        public bool IsValid { get; set; }

        public string ErrorDescription { get; set; }

        public int Remaining { get; set; }
    }

}
