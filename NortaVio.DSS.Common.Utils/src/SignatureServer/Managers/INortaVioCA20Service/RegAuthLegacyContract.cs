namespace NortaVio.DSS.SignatureServer.Managers.INortaVioCA20Service
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://nortavio.ru/pki/registration/service/2010/03", ConfigurationName = "RegAuthLegacyContract")]
    public interface RegAuthLegacyContract
    {

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/IsUniqueProfile", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/IsUniqueProfileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/IsUniqueProfileerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        bool IsUniqueProfile(string keyDefId, string userId, string attributes);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/IsUniqueProfile", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/IsUniqueProfileResponse")]
        System.Threading.Tasks.Task<bool> IsUniqueProfileAsync(string keyDefId, string userId, string attributes);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/IsUniqueProfileAtFolder", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/IsUniqueProfileAtFolderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/IsUniqueProfileAtFoldererrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        bool IsUniqueProfileAtFolder(string folderId, string userId, string attributes);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/IsUniqueProfileAtFolder", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/IsUniqueProfileAtFolderResponse")]
        System.Threading.Tasks.Task<bool> IsUniqueProfileAtFolderAsync(string folderId, string userId, string attributes);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetActiveRegRequestIdByKeyAttributes", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetActiveRegRequestIdByKeyAttributesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetActiveRegRequestIdByKeyAttributeserrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetActiveRegRequestIdByKeyAttributes(string keyDefId, string attributes, bool completedOnly);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetActiveRegRequestIdByKeyAttributes", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetActiveRegRequestIdByKeyAttributesResponse")]
        System.Threading.Tasks.Task<string> GetActiveRegRequestIdByKeyAttributesAsync(string keyDefId, string attributes, bool completedOnly);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRegRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRegRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRegRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string SubmitRegRequest(string folderId, string rawRequest, string notificationEmail, string keyPhrase, string description, string userComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRegRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRegRequestResponse")]
        System.Threading.Tasks.Task<string> SubmitRegRequestAsync(string folderId, string rawRequest, string notificationEmail, string keyPhrase, string description, string userComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRegChangeRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRegChangeRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRegChangeRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string SubmitRegChangeRequest(string userId, string rawRequest, string userComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRegChangeRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRegChangeRequestResponse")]
        System.Threading.Tasks.Task<string> SubmitRegChangeRequestAsync(string userId, string rawRequest, string userComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptRegRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptRegRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptRegRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        void AcceptRegRequest(string regRequestId, string rawSignedRegRequest, string managerComment, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptRegRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptRegRequestResponse")]
        System.Threading.Tasks.Task AcceptRegRequestAsync(string regRequestId, string rawSignedRegRequest, string managerComment, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRegRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRegRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRegRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string SubmitAndAcceptRegRequest(string folderId, string rawSignedRegRequest, string notificationEmail, string keyPhrase, string description, string managerComment, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRegRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRegRequestResponse")]
        System.Threading.Tasks.Task<string> SubmitAndAcceptRegRequestAsync(string folderId, string rawSignedRegRequest, string notificationEmail, string keyPhrase, string description, string managerComment, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRegChangeRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRegChangeRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRegChangeRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string SubmitAndAcceptRegChangeRequest(string userId, string rawSignedRegRequest, string managerComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRegChangeRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRegChangeRequestResponse")]
        System.Threading.Tasks.Task<string> SubmitAndAcceptRegChangeRequestAsync(string userId, string rawSignedRegRequest, string managerComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyRegRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyRegRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyRegRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        void DenyRegRequest(string regRequestId, string managerComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyRegRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyRegRequestResponse")]
        System.Threading.Tasks.Task DenyRegRequestAsync(string regRequestId, string managerComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRegRequestRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRegRequestRecordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRegRequestRecorderrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetRegRequestRecord(string regRequestId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRegRequestRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRegRequestRecordResponse")]
        System.Threading.Tasks.Task<string> GetRegRequestRecordAsync(string regRequestId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRegRequestRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRegRequestRecordListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRegRequestRecordListerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        [System.ServiceModel.ServiceKnownType(typeof(errorInfo))]
        [System.ServiceModel.ServiceKnownType(typeof(serverErrorInfo))]
        GetRegRequestRecordListResponse GetRegRequestRecordList(GetRegRequestRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRegRequestRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRegRequestRecordListResponse")]
        System.Threading.Tasks.Task<GetRegRequestRecordListResponse> GetRegRequestRecordListAsync(GetRegRequestRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/MoveRegRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/MoveRegRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/MoveRegRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        void MoveRegRequest(string regRequestId, string folderId);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/MoveRegRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/MoveRegRequestResponse")]
        System.Threading.Tasks.Task MoveRegRequestAsync(string regRequestId, string folderId);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecorderrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetUserRecord(string userId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecordResponse")]
        System.Threading.Tasks.Task<string> GetUserRecordAsync(string userId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SetUserProperty", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SetUserPropertyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SetUserPropertyerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        void SetUserProperty(string userId, string propertyName, string propertyValue);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SetUserProperty", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SetUserPropertyResponse")]
        System.Threading.Tasks.Task SetUserPropertyAsync(string userId, string propertyName, string propertyValue);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecordListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecordListerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        [System.ServiceModel.ServiceKnownType(typeof(errorInfo))]
        [System.ServiceModel.ServiceKnownType(typeof(serverErrorInfo))]
        GetUserRecordListResponse GetUserRecordList(GetUserRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecordListResponse")]
        System.Threading.Tasks.Task<GetUserRecordListResponse> GetUserRecordListAsync(GetUserRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserIdByCertificate", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserIdByCertificateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserIdByCertificateerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetUserIdByCertificate(string rawCertificate);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserIdByCertificate", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserIdByCertificateResponse")]
        System.Threading.Tasks.Task<string> GetUserIdByCertificateAsync(string rawCertificate);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecordByRegRequestId", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecordByRegRequestIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecordByRegRequestIderrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetUserRecordByRegRequestId(string regRequestId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecordByRegRequestId", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserRecordByRegRequestIdResponse")]
        System.Threading.Tasks.Task<string> GetUserRecordByRegRequestIdAsync(string regRequestId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/ActivateUser", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/ActivateUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/ActivateUsererrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        void ActivateUser(string userId, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/ActivateUser", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/ActivateUserResponse")]
        System.Threading.Tasks.Task ActivateUserAsync(string userId, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DeactivateUser", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DeactivateUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DeactivateUsererrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        void DeactivateUser(string userId, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DeactivateUser", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DeactivateUserResponse")]
        System.Threading.Tasks.Task DeactivateUserAsync(string userId, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/MoveUser", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/MoveUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/MoveUsererrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        void MoveUser(string userId, string folderId);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/MoveUser", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/MoveUserResponse")]
        System.Threading.Tasks.Task MoveUserAsync(string userId, string folderId);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitCertRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitCertRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitCertRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string SubmitCertRequest(string userId, string rawCertRequest, string userComment, string authority);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitCertRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitCertRequestResponse")]
        System.Threading.Tasks.Task<string> SubmitCertRequestAsync(string userId, string rawCertRequest, string userComment, string authority);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptCertRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptCertRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptCertRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        void AcceptCertRequest(string certRequestId, string rawSignedCertRequest, string managerComment, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptCertRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptCertRequestResponse")]
        System.Threading.Tasks.Task AcceptCertRequestAsync(string certRequestId, string rawSignedCertRequest, string managerComment, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptCertRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptCertRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptCertRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string SubmitAndAcceptCertRequest(string userId, string rawSignedCertRequest, string managerComment, string authority, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptCertRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptCertRequestResponse")]
        System.Threading.Tasks.Task<string> SubmitAndAcceptCertRequestAsync(string userId, string rawSignedCertRequest, string managerComment, string authority, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyCertRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyCertRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyCertRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        void DenyCertRequest(string certRequestId, string managerComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyCertRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyCertRequestResponse")]
        System.Threading.Tasks.Task DenyCertRequestAsync(string certRequestId, string managerComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/ConfirmCertRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/ConfirmCertRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/ConfirmCertRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        void ConfirmCertRequest(string certRequestId);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/ConfirmCertRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/ConfirmCertRequestResponse")]
        System.Threading.Tasks.Task ConfirmCertRequestAsync(string certRequestId);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertRequestRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertRequestRecordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertRequestRecorderrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetCertRequestRecord(string certRequestId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertRequestRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertRequestRecordResponse")]
        System.Threading.Tasks.Task<string> GetCertRequestRecordAsync(string certRequestId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertRequestRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertRequestRecordListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertRequestRecordListerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        [System.ServiceModel.ServiceKnownType(typeof(errorInfo))]
        [System.ServiceModel.ServiceKnownType(typeof(serverErrorInfo))]
        GetCertRequestRecordListResponse GetCertRequestRecordList(GetCertRequestRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertRequestRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertRequestRecordListResponse")]
        System.Threading.Tasks.Task<GetCertRequestRecordListResponse> GetCertRequestRecordListAsync(GetCertRequestRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecorderrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetCertificateRecord(string certId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecordResponse")]
        System.Threading.Tasks.Task<string> GetCertificateRecordAsync(string certId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecordByCertRequestId", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecordByCertRequestIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecordByCertRequestIderrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetCertificateRecordByCertRequestId(string certRequestId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecordByCertRequestId", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecordByCertRequestIdResponse")]
        System.Threading.Tasks.Task<string> GetCertificateRecordByCertRequestIdAsync(string certRequestId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecordListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecordListerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        [System.ServiceModel.ServiceKnownType(typeof(errorInfo))]
        [System.ServiceModel.ServiceKnownType(typeof(serverErrorInfo))]
        GetCertificateRecordListResponse GetCertificateRecordList(GetCertificateRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertificateRecordListResponse")]
        System.Threading.Tasks.Task<GetCertificateRecordListResponse> GetCertificateRecordListAsync(GetCertificateRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRevRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRevRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRevRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string SubmitRevRequest(string rawRevRequest, string userComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRevRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitRevRequestResponse")]
        System.Threading.Tasks.Task<string> SubmitRevRequestAsync(string rawRevRequest, string userComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptRevRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptRevRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptRevRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        void AcceptRevRequest(string revRequestId, string rawSignedRevRequest, string managerComment, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptRevRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/AcceptRevRequestResponse")]
        System.Threading.Tasks.Task AcceptRevRequestAsync(string revRequestId, string rawSignedRevRequest, string managerComment, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRevRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRevRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRevRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string SubmitAndAcceptRevRequest(string rawSignedRevRequest, string managerComment, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRevRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/SubmitAndAcceptRevRequestResponse")]
        System.Threading.Tasks.Task<string> SubmitAndAcceptRevRequestAsync(string rawSignedRevRequest, string managerComment, bool waitAsyncOperations);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyRevRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyRevRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyRevRequesterrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        void DenyRevRequest(string revRequestId, string managerComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyRevRequest", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/DenyRevRequestResponse")]
        System.Threading.Tasks.Task DenyRevRequestAsync(string revRequestId, string managerComment);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRevRequestRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRevRequestRecordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRevRequestRecorderrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetRevRequestRecord(string revRequestId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRevRequestRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRevRequestRecordResponse")]
        System.Threading.Tasks.Task<string> GetRevRequestRecordAsync(string revRequestId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRevRequestRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRevRequestRecordListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRevRequestRecordListerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        [System.ServiceModel.ServiceKnownType(typeof(errorInfo))]
        [System.ServiceModel.ServiceKnownType(typeof(serverErrorInfo))]
        GetRevRequestRecordListResponse GetRevRequestRecordList(GetRevRequestRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRevRequestRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetRevRequestRecordListResponse")]
        System.Threading.Tasks.Task<GetRevRequestRecordListResponse> GetRevRequestRecordListAsync(GetRevRequestRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetFolderRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetFolderRecordListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetFolderRecordListerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        [System.ServiceModel.ServiceKnownType(typeof(errorInfo))]
        [System.ServiceModel.ServiceKnownType(typeof(serverErrorInfo))]
        GetFolderRecordListResponse GetFolderRecordList(GetFolderRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetFolderRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetFolderRecordListResponse")]
        System.Threading.Tasks.Task<GetFolderRecordListResponse> GetFolderRecordListAsync(GetFolderRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetFolderRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetFolderRecordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetFolderRecorderrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetFolderRecord(string folderId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetFolderRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetFolderRecordResponse")]
        System.Threading.Tasks.Task<string> GetFolderRecordAsync(string folderId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupRecordListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupRecordListerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        [System.ServiceModel.ServiceKnownType(typeof(errorInfo))]
        [System.ServiceModel.ServiceKnownType(typeof(serverErrorInfo))]
        GetSecGroupRecordListResponse GetSecGroupRecordList(GetSecGroupRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupRecordList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupRecordListResponse")]
        System.Threading.Tasks.Task<GetSecGroupRecordListResponse> GetSecGroupRecordListAsync(GetSecGroupRecordListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupRecordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupRecorderrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetSecGroupRecord(string groupId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupRecord", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupRecordResponse")]
        System.Threading.Tasks.Task<string> GetSecGroupRecordAsync(string groupId, string selectColumns);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserSecGroupList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserSecGroupListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserSecGroupListerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        [System.ServiceModel.ServiceKnownType(typeof(errorInfo))]
        [System.ServiceModel.ServiceKnownType(typeof(serverErrorInfo))]
        GetUserSecGroupListResponse GetUserSecGroupList(GetUserSecGroupListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserSecGroupList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserSecGroupListResponse")]
        System.Threading.Tasks.Task<GetUserSecGroupListResponse> GetUserSecGroupListAsync(GetUserSecGroupListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupUserList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupUserListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupUserListerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        [System.ServiceModel.ServiceKnownType(typeof(errorInfo))]
        [System.ServiceModel.ServiceKnownType(typeof(serverErrorInfo))]
        GetSecGroupUserListResponse GetSecGroupUserList(GetSecGroupUserListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupUserList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetSecGroupUserListResponse")]
        System.Threading.Tasks.Task<GetSecGroupUserListResponse> GetSecGroupUserListAsync(GetSecGroupUserListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCRL", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCRLResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCRLerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetCRL(string authority);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCRL", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCRLResponse")]
        System.Threading.Tasks.Task<string> GetCRLAsync(string authority);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCACertificate", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCACertificateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCACertificateerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetCACertificate(string authority);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCACertificate", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCACertificateResponse")]
        System.Threading.Tasks.Task<string> GetCACertificateAsync(string authority);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/PublishCRL", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/PublishCRLResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/PublishCRLerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        bool PublishCRL(string authority);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/PublishCRL", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/PublishCRLResponse")]
        System.Threading.Tasks.Task<bool> PublishCRLAsync(string authority);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetPkiPolicy", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetPkiPolicyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetPkiPolicyerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetPkiPolicy(string authority);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetPkiPolicy", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetPkiPolicyResponse")]
        System.Threading.Tasks.Task<string> GetPkiPolicyAsync(string authority);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserAccountSettings", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserAccountSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserAccountSettingserrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetUserAccountSettings(string folderId);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserAccountSettings", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetUserAccountSettingsResponse")]
        System.Threading.Tasks.Task<string> GetUserAccountSettingsAsync(string folderId);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertTemplateList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertTemplateListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertTemplateListerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetCertTemplateList(string folderId);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertTemplateList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetCertTemplateListResponse")]
        System.Threading.Tasks.Task<string> GetCertTemplateListAsync(string folderId);

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetKeyList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetKeyListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(errorInfo), Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetKeyListerrorInfo", Name = "errorInfo", Namespace = "http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
        string GetKeyList();

        [System.ServiceModel.OperationContractAttribute(Action = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetKeyList", ReplyAction = "http://nortavio.ru/pki/registration/service/2010/03/RegAuthLegacyContract/GetKeyListResponse")]
        System.Threading.Tasks.Task<string> GetKeyListAsync();
    }
}
