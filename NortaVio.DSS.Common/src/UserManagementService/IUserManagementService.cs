/*
 * Declares the administrative WCF contract for managing user records, authentication tokens,
 * policies and distinguished names by userId, plus the enums it uses. Every operation returns a
 * Task, the task-based form WCF maps to an ordinary request and reply, and declares DssFault as
 * its fault type. Users are created through RegisterUser from a set of identifiers, and are looked
 * up either by one identifier or by id. Listing goes through the GetUsers and GetAuthnTokens
 * request and response objects rather than through many parameters. The using aliases pin the
 * contract attribute and SessionMode names to System.ServiceModel, so a same-named type in an
 * imported namespace cannot be picked instead.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Common.UserManagementService.AuthDataInfos;
using NortaVio.DSS.Common.UserManagementService.Filtration;
using FaultContractAttribute = System.ServiceModel.FaultContractAttribute;
using OperationContractAttribute = System.ServiceModel.OperationContractAttribute;
using ServiceContractAttribute = System.ServiceModel.ServiceContractAttribute;
using SessionMode = System.ServiceModel.SessionMode;

namespace NortaVio.DSS.Common.UserManagementService
{
    [ServiceContract(SessionMode = SessionMode.Allowed, Namespace = "http://dss.signing.example/services/2015/12/")]
    public interface IUserManagementService
    {
        #region Policy

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<UmsPolicy> GetPolicy();

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<GroupPolicy> GetGroupPolicy(string groupName);

        #endregion

        #region User records

        /// <summary>
        /// The dictionary holds at most one value per IdentifierType, and groupName is null when
        /// the caller omits it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<string> RegisterUser(IDictionary<IdentifierType, string> identifiers, string groupName = null);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task AddExternalLogin(string userId, string login, string issuerName);

        /// <summary>
        /// Looks a user up by one identifier of the given type, the same kinds of identifier that
        /// RegisterUser accepts.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<DssUserInfo> GetUser(IdentifierType type, string identifierValue);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<DssUserInfo> GetUserById(string userId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task SetUserPhoneNumber(string userId, string phoneNumber);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<UserPhoneInfo> GetUserPhoneInfo(string userId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task SetUserEmail(string userId, string email);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<UserEmailInfo> GetUserEmailInfo(string userId);


        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task SetUserSimAuthToken(string userId, string iccid, string profileId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<UserSimAuthInfo> GetUserSimAuthInfo(string userId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task UpdateUserSimAuthToken(string userId, short keyId);

        /// <summary>
        /// Returns a string, the same type that GetUserSimAuthLifecycleMessageStatus takes as its
        /// transactionId.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<string> SendUserSimAuthLifecycleMessage(string userId, LifecycleMessageType messageType);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<SimAuthChangeKeyRequestResult> SendUserSimAuthChangeKeyRequest(string userId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<SimAuthLifecycleMessageStatus> GetUserSimAuthLifecycleMessageStatus(string userId, string transactionId);


        /// <summary>
        /// Takes the serial and two OTP values, the same arguments as
        /// ISelfManagementService.SetOtpToken, plus the userId.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task SetUserOtpToken(string userId, string serial, string firstOtp, string secondOtp);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<UserOtpTokenInfo> GetUserOtpTokenInfo(string userId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task AssignAuthenticationMethod(string userId, string methodUri, int level);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task RemoveAuthenticationMethod(string userId, string methodUri);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<IList<AuthenticationInfo>> GetUserAuthenticationScheme(string userId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task DeleteUser(string userId);

        /// <summary>
        /// newRdns has the same int-keyed shape as the value returned by GetUserDistinguishName and
        /// the argument taken by SetUserDistinguishName.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task SetUserGroup(string userId, string groupName, IDictionary<int, string> newRdns);
        #endregion

        #region User's data

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<IList<OperationPolicy>> GetUserOperationPolicy(string userId);

        /// <summary>
        /// Operation and access policies are both set from a list of DSSActions, but they are read
        /// back as different types, OperationPolicy and AccessPolicy.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task SetUserOperationPolicy(string userId, IList<Service.DSSActions> operations);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<IList<AccessPolicy>> GetUserAccessPolicy(string userId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task SetUserAccessPolicy(string userId, IList<Service.DSSActions> operations);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task SetUserProperty(string userId, UserProperty property);

        #endregion

        #region Filtering
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<UserRecordsResponse> GetUsers(UserRecordsRequest request);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<TokenRecordsResponse> GetAuthnTokens(TokenRecordsRequest request);
        #endregion

        /// <summary>
        /// Returns a string and takes only the userId, unlike SetPassword in
        /// ISelfManagementService, which takes the old and new passwords.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<string> ResetPassword(string userId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<IDictionary<int, string>> GetUserDistinguishName(string userId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task SetUserDistinguishName(string userId, IDictionary<int, string> components);

        /// <summary>
        /// userContactInfoType travels as a string rather than as the ContactInfoType enum declared
        /// below. Both contact arguments default to null for C# callers.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<MobileAuthCreateInfo> SetUserMobileAuthToken(string userId, string userContactInfo = null, string userContactInfoType = null);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<UserMobileAuthInfo> GetUserMobileAuthInfo(string userId);

        /// <summary>
        /// Takes an existing serial and returns UserMobileAuthInfo, while SetUserMobileAuthToken
        /// takes no serial and returns MobileAuthCreateInfo.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<UserMobileAuthInfo> AssignUserMobileAuthToken(string userId, string serial, string userContactInfo = null, string userContactInfoType = null);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<MobileAuthUpdateInfo> UpdateUserMobileAuthToken(string userId, string userContactInfo = null, string userContactInfoType = null);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task SetMobileAuthDeviceThumbprint(string userId, string deviceThumbprint);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task DeleteUserMobileAuthToken(string userId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<UserMyDssDeskAuthInfo> SetUserMyDssAuthToken(string userId, string serial);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task<UserMyDssDeskAuthInfo> GetUserMyDssAuthInfo(string userId);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task DeleteUserMyDssAuthToken(string userId);

        /// <summary>
        /// Takes the same userId and methodUri pair as RemoveAuthenticationMethod.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        Task RemoveUserAuthenticationData(string userId, string methodUri);
    }

    /// <summary>
    /// Numbering starts at 1, so a zero value is not a named member.
    /// </summary>
    [DataContract]
    public enum NortaVioviderProfileType
    {
        [EnumMember]
        GOST = 1,
        [EnumMember]
        RSA_AES = 2
    }

    /// <summary>
    /// Members take 0 to 2 in order. As keys of the RegisterUser dictionary, they serialize by
    /// name.
    /// </summary>
    [DataContract]
    public enum IdentifierType
    {
        [EnumMember]
        Login,
        [EnumMember]
        PhoneNumber,
        [EnumMember]
        Email
    }

    [DataContract]
    public enum UserPropertyType
    {
        [EnumMember]
        DisplayName,
        [EnumMember]
        AccountLockedState
    }

    /// <summary>
    /// Like ContactInfoType below, this enum has no DataContract attribute, unlike the other enums
    /// in this file.
    /// </summary>
    public enum UserRawAuthDataFormats
    {
        Json,
        Xml,
        FormattedHtml,
        FormattedPdf,
    }

    /// <summary>
    /// Values are set explicitly to 170 through 173, so reordering the members keeps each number,
    /// while the wire form uses the member names.
    /// </summary>
    [DataContract]
    public enum LifecycleMessageType
    {
        [EnumMember]
        Activate = 170,
        [EnumMember]
        GetStatus = 171,
        [EnumMember]
        ChangePin = 172,
        [EnumMember]
        ChangeKey = 173,
    }

    public enum ContactInfoType {
        EmailAddress,
        PhoneNumber
    }
}
