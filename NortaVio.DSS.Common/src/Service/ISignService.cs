/*
 * Declares the WCF contract for signing documents and for managing certificates and certificate
 * requests, and extends IEncryptService so that contract's operations are exposed as well. Every
 * operation lists DssFault as a fault contract, so errors reach clients as typed SOAP faults.
 * Signing settings travel as a SignatureParams-keyed dictionary of strings, so one SignDocument
 * method accepts every SignatureType.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// The Namespace fixes the XML namespace of every message, so changing it breaks existing
    /// clients. SessionMode.Allowed leaves sessions up to the binding.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed, Namespace = "http://dss.signing.example/services/2014/06/")]
    public interface ISignService : IEncryptService
    {
        /// <summary>
        /// signatureParams defaults to null only for C# callers of this interface. SignDocuments
        /// below has no default, so its callers must pass a dictionary or null explicitly.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        byte[] SignDocument(byte[] document, SignatureType signatureType, int certificateId, string pinCode, Dictionary<SignatureParams, string> signatureParams = null);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        byte[] EnhanceSignature(byte[] document, SignatureType signatureType, Dictionary<SignatureParams, string> signatureParams = null);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        DSSSignDocumentResponse SignDocuments(List<byte[]> documents, SignatureType signatureType, int certificateId, string pinCode, Dictionary<SignatureParams, string> signatureParams);

        //Certificate management
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        IList<DSSCertificate> GetCertificates();

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        DSSCertificate GetCertificate(int id);

        /// <summary>
        /// The ServiceKnownType attributes let the data contract serializer accept PinInfo and
        /// CertificateStatus instances sent as the CertificateProperty argument.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        [ServiceKnownType(typeof(PinInfo))]
        [ServiceKnownType(typeof(CertificateStatus))]
        void SetCertificateProperty(int id, CertificateProperty status);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        [ServiceKnownType(typeof(RequestStatus))]
        void SetRequestStatus(RequestStatus status);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        DSSCertificate InstallCertificateBase64(string base64Certificate, string pinCode);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        DSSCertificate InstallCertificateDer(byte[] binaryCertificate, string pinCode);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        void DeleteCertificate(int id);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        string GetCertificateContent(int id, DSSCertificateFormatEnum format);

        //Request Management  
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        int CreateRequest(string dName, string ekus, string pinCode, int caId);

        /// <summary>
        /// Takes the same dName, pinCode and caId as CreateRequest, but moves the remaining options
        /// into a RequestParams dictionary.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        int CreateRequestEx(string dName, string pinCode, int caId, Dictionary<RequestParams, string> requestParams);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        IList<Service.DSSCertRequest> GetRequests();

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        IList<Service.DSSRevRequest> GetRevokeRequests(int certId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        void DeleteRequest(int id);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        DSSCertRequest GetRequest(int id);

        /// <summary>
        /// Unlike GetRequest and DeleteRequest, this takes the request id as a string, together
        /// with the request type and CA id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        string GetRequestContent(string id, CARequestTypeEnum requestType, int caId, DSSCertificateFormatEnum format);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        int GetTransactionID();

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        System.Guid CreateTransactionToken(DSSActions operationCode, Dictionary<string, string> additionalParams, byte[] document);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        DSSPolicy GetPolicy();
    }
}
