/*
 * Wraps the user management REST service in typed async methods. Each method builds a relative
 * path from its arguments, passes it with an optional body to the inherited ApiGetAsync,
 * ApiPostAsync, ApiPatchAsync or ApiDeleteAsync helpers, and returns the deserialized reply or
 * nothing. The authentication-scheme methods first turn a method URI into its REST alias through a
 * static table, and reject unknown URIs before any request is sent. RemoveUserAuthenticationData
 * sends no request of its own; it calls the per-factor delete methods in this class. Unless an
 * HTTP client provider is configured, Initialize builds an HttpClient that presents an operator
 * client certificate, and keeps that certificate in a field so Dispose can release it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using NortaVio.DSS.Common.Clients.Rest;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Common.UserManagementService;
using NortaVio.DSS.Common.UserManagementService.AuthDataInfos;
using NortaVio.DSS.Common.UserManagementService.Filtration;
using NortaVio.DSS.Identity.Clients;

namespace NortaVio.DSS.Tests.Clients.Rest.Ums
{
    /// <summary>
    /// Клиент сервиса управления пользователями
    /// </summary>
    public class UserManagementClient : RestClientBase, IUserManagementService
    {
        /// <summary>
        /// Only hands the options to the base. Initialize later casts Options back to this options
        /// type to read the certificate settings, so the constructor's parameter type matters.
        /// </summary>
        public UserManagementClient(UserManagementRestClientOptions options) : base(options)
        {
        }

        /// <summary>
        /// Overrides the base class's address suffix, so every relative path below, such as
        /// user/{id}/phones, is meant to sit under a ums segment.
        /// </summary>
        protected override string BaseAddressSuffix => "ums";

        #region Policy

        /// <summary>
        /// Получение корневой политики хранилища
        /// </summary>
        /// <returns>Корневая политика</returns>
        public async Task<UmsPolicy> GetPolicy()
        {
            return await ApiGetAsync<UmsPolicy>("policy");
        }

        /// <summary>
        /// Получение политики группы
        /// </summary>
        /// <param name="groupName">Имя группы</param>
        /// <returns>Политика группы</returns>
        public async Task<GroupPolicy> GetGroupPolicy(string groupName)
        {
            // The group name becomes the last path segment as given, e.g. groupName Operators
            // gives groupPolicy/Operators.
            return await ApiGetAsync<GroupPolicy>($"groupPolicy/{groupName}");
        }

        #endregion

        #region Users

        /// <inheritdoc />
        public async Task<string> RegisterUser(IDictionary<IdentifierType, string> identifiers, string groupName = null)
        {
            // With no group the path is just user. With groupName Staff it becomes
            // user/?groupName=Staff. The identifier dictionary is the body, and the service's
            // reply is returned as a string.
            return await ApiPostAsync<string>($"user{(groupName != null ? $"/?groupName={groupName}" : "")}", identifiers);
        }

        /// <inheritdoc />
        public async Task<DssUserInfo> GetUser(IdentifierType type, string identifierValue)
        {
            // Deserializes into the derived DssUserInfoEx while returning the base type, and this
            // is what lets GetUserEx cast the result back. The enum is rendered through its
            // ToString, and the value is inserted as given.
            return await ApiGetAsync<DssUserInfoEx>($"user?type={type}&value={identifierValue}");
        }

        public async Task<DssUserInfoEx> GetUserEx(IdentifierType type, string identifierValue)
        {
            // GetUser always asks for DssUserInfoEx, so this cast holds for any object it returns.
            // A null reply stays null through the cast.
            return (DssUserInfoEx) await GetUser(type, identifierValue);
        }

        /// <inheritdoc />
        public async Task<DssUserInfo> GetUserById(string userId)
        {
            // Same pattern as GetUser, addressed by id in the path instead of by identifier type
            // and value in the query.
            return await ApiGetAsync<DssUserInfoEx>($"user/{userId}");
        }

        public async Task<DssUserInfoEx> GetUserByIdEx(string userId)
        {
            // Relies on GetUserById deserializing DssUserInfoEx, exactly as GetUserEx relies on
            // GetUser.
            return (DssUserInfoEx) await GetUserById(userId);
        }

        /// <inheritdoc />
        public async Task SetUserProperty(string userId, UserProperty property)
        {
            // The property object is posted to the bare user/{id} path. No reply is read.
            await ApiPostAsync($"user/{userId}", property);
        }

        /// <inheritdoc />
        public async Task SetUserLockoutState(string userId, bool @lock)
        {
            // A bool interpolates as True or False, e.g. user/42/lockout?lock=True. No body is
            // sent.
            await ApiPostAsync($"user/{userId}/lockout?lock={@lock}");
        }

        /// <inheritdoc />
        public async Task DeleteUser(string userId)
        {
            await ApiDeleteAsync($"user/{userId}");
        }

        /// <inheritdoc />
        public async Task SetUserDistinguishName(string userId, IDictionary<int, string> components)
        {
            // The numbered DN components are the body. The generic overload deserializes a string
            // reply, which this method then discards.
            await ApiPostAsync<string>($"user/{userId}/dn", components);
        }

        /// <inheritdoc />
        public async Task<IDictionary<int, string>> GetUserDistinguishName(string userId)
        {
            // Reads the same dn path as a concrete Dictionary and returns it through the interface
            // type.
            return await ApiGetAsync<Dictionary<int, string>>($"user/{userId}/dn");
        }

        /// <inheritdoc />
        public async Task SetUserApprovedState(string userId, bool isApproved)
        {
            // Same query-flag style as the lockout call: approved=True or approved=False, with no
            // body.
            await ApiPostAsync<string>($"user/{userId}/approve?approved={isApproved}");
        }

        /// <inheritdoc />
        public async Task SetUserGroup(string userId, string groupName, IDictionary<int, string> newRdns)
        {
            // The new RDN set travels as the body while the target group rides in the query
            // string, so both are sent in one request.
            await ApiPostAsync($"user/{userId}/group?groupName={groupName}", newRdns);
        }

        /// <inheritdoc />
        public async Task<string> GetUserGroup(string userId)
        {
            return await ApiGetAsync<string>($"user/{userId}/group");
        }

        #endregion

        #region Login

        /// <summary>
        /// Установка произвольного значения поля "уникальный идентификатор пользователя"
        /// </summary>
        /// <param name="userId">DN или id пользователя</param>
        /// <param name="newLogin">Новое значение "уникального идентификатора пользователя"</param>
        /// <returns>Ничего</returns>
        public async Task SetLocalLogin(string userId, string newLogin)
        {
            // Only this method escapes its value. Uri.EscapeDataString turns characters such as
            // spaces, & or = into percent codes, so the new login cannot split or extend the query
            // string.
            await ApiPostAsync($"user/{userId}/login/local?newLogin={Uri.EscapeDataString(newLogin)}");
        }

        /// <summary>
        /// Связывание учетной записи пользователя с записью в удаленной системе LDAP/ADFS
        /// </summary>
        /// <param name="userId">DN или id пользователя</param>
        /// <param name="login">Уникальный идентификатор пользователя</param>
        /// <param name="issuerName">Издатель</param>
        /// <returns>Ничего</returns>
        public async Task AddExternalLogin(string userId, string login, string issuerName)
        {
            // Login and issuer are wrapped into one ExternalLoginInfo body and posted to the
            // user's login collection path.
            await ApiPostAsync($"user/{userId}/login", new ExternalLoginInfo
            {
                Login = login,
                IssuerName = issuerName
            });
        }

        /// <summary>
        /// Получение списка связанных записей в различных системах LDAP/ADFS для текущей учетной записи пользователя
        /// в УЦ
        /// </summary>
        /// <param name="userId">DN или id пользователя</param>
        /// <returns>Cписок связанных записей в различных системах LDAP/ADFS</returns>
        public async Task<IList<ExternalLoginInfo>> GetUserLogins(string userId)
        {
            // Reads the same login path that AddExternalLogin posts to, as a list of
            // ExternalLoginInfo records.
            return await ApiGetAsync<List<ExternalLoginInfo>>($"user/{userId}/login");
        }

        /// <summary>
        /// Удаление информации об источнике аутентификации
        /// </summary>
        /// <param name="userId">DN или id пользователя</param>
        /// <returns>Ничего</returns>
        public async Task DeleteUserLogin(string userId)
        {
            // Targets the whole login path of the user. No login or issuer is passed to pick out a
            // single record.
            await ApiDeleteAsync($"user/{userId}/login");
        }

        #endregion

        #region Password

        /// <inheritdoc />
        public async Task<string> ResetPassword(string userId)
        {
            // A POST with no body. The string the service returns is passed back to the caller.
            return await ApiPostAsync<string>($"user/{userId}/password");
        }

        #endregion

        #region Phone

        /// <inheritdoc />
        public async Task<List<UserContactInfo>> GetUserPhones(string userId)
        {
            // Lists the phones collection. The single phonenumber path used by SetUserPhoneNumber
            // is a separate resource.
            return await ApiGetAsync<List<UserContactInfo>>($"user/{userId}/phones");
        }

        /// <inheritdoc />
        public async Task<UserContactInfo> AddUserPhone(string userId, string phone)
        {
            // The raw phone string is the whole body, and the created contact record is returned.
            return await ApiPostAsync<UserContactInfo>($"user/{userId}/phones", phone);
        }

        /// <inheritdoc />
        public async Task<UserContactInfo> ConfirmUserPhone(string userId, string phone)
        {
            // Here the phone becomes a path segment, unlike AddUserPhone, which sends it as the
            // body. The value therefore ends up inside the URL path as given.
            return await ApiPostAsync<UserContactInfo>($"user/{userId}/phones/{phone}/confirm");
        }

        /// <inheritdoc />
        public async Task RequireUserPhoneConfirmation(string userId, string phone)
        {
            // Only asks the service to start confirmation. SubmitUserPhoneConfirmation later posts
            // the code to the sibling submitconfirm path.
            await ApiPostAsync($"user/{userId}/phones/{phone}/requireconfirm");
        }

        /// <inheritdoc />
        public async Task<UserContactInfo> SubmitUserPhoneConfirmation(string userId, string phone, string confirmationCode)
        {
            // The confirmation code alone is the body.
            return await ApiPostAsync<UserContactInfo>($"user/{userId}/phones/{phone}/submitconfirm", confirmationCode);
        }

        /// <inheritdoc />
        public async Task<UserContactInfo> SetUserPrimaryPhone(string userId, string phone, bool primary)
        {
            // The flag is posted as the body rather than as a query parameter, unlike the lockout
            // and approve calls.
            return await ApiPostAsync<UserContactInfo>($"user/{userId}/phones/{phone}/primary", primary);
        }

        /// <inheritdoc />
        public async Task<UserContactInfo> SetUserNotificationPhone(string userId, string phone, bool notification)
        {
            return await ApiPostAsync<UserContactInfo>($"user/{userId}/phones/{phone}/notification", notification);
        }

        /// <inheritdoc />
        public async Task SetUserSecondaryAuthPhone(string userId, string phone)
        {
            // No body and no reply. The phone in the path selects the entry.
            await ApiPostAsync($"user/{userId}/phones/{phone}/secondaryauth");
        }

        /// <inheritdoc />
        public async Task DeleteUserPhoneInfo(string userId, string phone)
        {
            // Removes one entry of the phones collection. DeleteUserPhoneNumber uses the separate
            // phonenumber path.
            await ApiDeleteAsync($"user/{userId}/phones/{phone}");
        }

        /// <inheritdoc />
        public async Task SetUserPhoneNumber(string userId, string phoneNumber)
        {
            // Writes the single phonenumber resource, with the number as the body.
            await ApiPostAsync($"user/{userId}/phonenumber", phoneNumber);
        }

        /// <inheritdoc />
        public async Task<UserPhoneInfo> GetUserPhoneInfo(string userId)
        {
            return await ApiGetAsync<UserPhoneInfo>($"user/{userId}/phonenumber");
        }

        /// <inheritdoc />
        public async Task DeleteUserPhoneNumber(string userId)
        {
            // RemoveUserAuthenticationData calls this delete for the SMS one-time-code method.
            await ApiDeleteAsync($"user/{userId}/phonenumber");
        }

        #endregion

        #region Email

        /// <inheritdoc />
        public async Task<List<UserContactInfo>> GetUserEmails(string userId)
        {
            // The email methods mirror the phone ones path for path: emails for the collection and
            // its per-address actions, email for the single address.
            return await ApiGetAsync<List<UserContactInfo>>($"user/{userId}/emails");
        }

        /// <inheritdoc />
        public async Task<UserContactInfo> AddUserEmail(string userId, string email)
        {
            return await ApiPostAsync<UserContactInfo>($"user/{userId}/emails", email);
        }

        /// <inheritdoc />
        public async Task<UserContactInfo> ConfirmUserEmail(string userId, string email)
        {
            // As with phones, the address is placed into the path as given rather than sent as a
            // body.
            return await ApiPostAsync<UserContactInfo>($"user/{userId}/emails/{email}/confirm");
        }

        /// <inheritdoc />
        public async Task RequireUserEmailConfirmation(string userId, string email)
        {
            await ApiPostAsync($"user/{userId}/emails/{email}/requireconfirm");
        }

        /// <inheritdoc />
        public async Task<UserContactInfo> SubmitUserEmailConfirmation(string userId, string email,
            string confirmationCode)
        {
            // The confirmation code alone is the body of the submitconfirm request.
            return await ApiPostAsync<UserContactInfo>($"user/{userId}/emails/{email}/submitconfirm",
                confirmationCode);
        }

        /// <inheritdoc />
        public async Task<UserContactInfo> SetUserPrimaryEmail(string userId, string email, bool primary)
        {
            return await ApiPostAsync<UserContactInfo>($"user/{userId}/emails/{email}/primary", primary);
        }

        /// <inheritdoc />
        public async Task<UserContactInfo> SetUserNotificationEmail(string userId, string email, bool notification)
        {
            return await ApiPostAsync<UserContactInfo>($"user/{userId}/emails/{email}/notification", notification);
        }

        /// <inheritdoc />
        public async Task SetUserSecondaryAuthEmail(string userId, string email)
        {
            await ApiPostAsync($"user/{userId}/emails/{email}/secondaryauth");
        }

        /// <inheritdoc />
        public async Task DeleteUserEmailInfo(string userId, string email)
        {
            await ApiDeleteAsync($"user/{userId}/emails/{email}");
        }

        /// <inheritdoc />
        public async Task<UserEmailInfo> GetUserEmailInfo(string userId)
        {
            // Singular email path, the counterpart of GetUserPhoneInfo.
            return await ApiGetAsync<UserEmailInfo>($"user/{userId}/email");
        }

        /// <inheritdoc />
        public async Task SetUserEmail(string userId, string email)
        {
            // The address is the whole body of the post to the singular email path.
            await ApiPostAsync($"user/{userId}/email", email);
        }

        /// <inheritdoc />
        public async Task DeleteUserEmail(string userId)
        {
            // RemoveUserAuthenticationData calls this delete for the email one-time-code method.
            await ApiDeleteAsync($"user/{userId}/email");
        }

        #endregion

        #region OTP token

        /// <inheritdoc />
        public async Task SetUserOtpToken(string userId, string serial, string firstOtp, string secondOtp)
        {
            // Serial and both OTP values go together in one OtpTokenInfo body posted to the oath
            // path. Nothing is returned.
            await ApiPostAsync($"user/{userId}/oath", new OtpTokenInfo
            {
                Serial = serial, FirstOtp = firstOtp, SecondOtp = secondOtp
            });
        }

        /// <inheritdoc />
        public async Task<UserOtpTokenInfo> GetUserOtpTokenInfo(string userId)
        {
            return await ApiGetAsync<UserOtpTokenInfo>($"user/{userId}/oath");
        }

        /// <inheritdoc />
        public async Task DeleteUserOtpToken(string userId)
        {
            // RemoveUserAuthenticationData calls this delete for the oath method.
            await ApiDeleteAsync($"user/{userId}/oath");
        }

        #endregion

        #region SIM-auth

        /// <inheritdoc />
        public async Task SetUserSimAuthToken(string userId, string iccid, string profileId)
        {
            // ICCID and profile id are bundled into a SimAuthTokenInfo body on the simauth path.
            await ApiPostAsync($"user/{userId}/simauth", new SimAuthTokenInfo
            {
                IccId = iccid, ProfileId = profileId
            });
        }

        /// <inheritdoc />
        public async Task<UserSimAuthInfo> GetUserSimAuthInfo(string userId)
        {
            return await ApiGetAsync<UserSimAuthInfo>($"user/{userId}/simauth");
        }

        /// <inheritdoc />
        public async Task UpdateUserSimAuthToken(string userId, short keyId)
        {
            // A PATCH on the same simauth path, with the short key id alone as the body.
            await ApiPatchAsync($"user/{userId}/simauth", keyId);
        }

        /// <inheritdoc />
        public async Task<string> SendUserSimAuthLifecycleMessage(string userId, LifecycleMessageType messageType)
        {
            // The message type becomes a path segment through its ToString. The service's string
            // reply is returned unchanged.
            return await ApiPostAsync<string>($"user/{userId}/simauth/message/{messageType}");
        }

        /// <inheritdoc />
        public async Task<SimAuthChangeKeyRequestResult> SendUserSimAuthChangeKeyRequest(string userId)
        {
            // A POST with no body to the changekeymessage path. The result object is deserialized
            // from the reply.
            return await ApiPostAsync<SimAuthChangeKeyRequestResult>($"user/{userId}/simauth/changekeymessage");
        }

        /// <inheritdoc />
        public async Task<SimAuthLifecycleMessageStatus> GetUserSimAuthLifecycleMessageStatus(string userId,
            string transactionId)
        {
            // The transaction id is a path segment under the same message route that
            // SendUserSimAuthLifecycleMessage posts to.
            return await ApiGetAsync<SimAuthLifecycleMessageStatus>($"user/{userId}/simauth/message/{transactionId}");
        }

        /// <inheritdoc />
        public async Task DeleteUserSimAuthToken(string userId)
        {
            // RemoveUserAuthenticationData calls this delete for the simauth method.
            await ApiDeleteAsync($"user/{userId}/simauth");
        }

        #endregion

        #region CSC-auth

        /// <inheritdoc />
        public async Task<MobileAuthCreateInfo> SetUserMobileAuthToken(string userId,
            string userContactInfo = null,
            string userContactInfoType = null)
        {
            // Both contact fields may be null and are still set on the body. NeedXmlKeyInfo and
            // KeyInfoPinCode are not set by this overload.
            return await ApiPostAsync<MobileAuthCreateInfo>($"user/{userId}/mobileauth", new MobileAuthTokenInfo
            {
                UserContactInfo = userContactInfo,
                UserContactInfoType = userContactInfoType
            });
        }

        /// <inheritdoc />
        public async Task<MobileAuthCreateInfoEx> SetUserMobileAuthToken(string userId,
            string userContactInfo,
            string userContactInfoType,
            bool needXmlKeyInfo,
            string keyInfoPinCode = null)
        {
            // Same path and body type as the shorter overload; only the extra key-info fields and
            // the response type differ. Because needXmlKeyInfo has no default, any call passing
            // four or five arguments binds here and not to the first overload.
            return await ApiPostAsync<MobileAuthCreateInfoEx>($"user/{userId}/mobileauth", new MobileAuthTokenInfo
            {
                UserContactInfo = userContactInfo,
                UserContactInfoType = userContactInfoType,
                NeedXmlKeyInfo = needXmlKeyInfo,
                KeyInfoPinCode = keyInfoPinCode
            });
        }

        /// <inheritdoc />
        public async Task<UserMobileAuthInfo> AssignUserMobileAuthToken(string userId,
            string serial,
            string userContactInfo = null,
            string userContactInfoType = null)
        {
            // Posts to mobileauth/assign with the serial alongside the contact fields, and returns
            // the token record.
            return await ApiPostAsync<UserMobileAuthInfo>($"user/{userId}/mobileauth/assign", new AssignMobileAuthTokenInfo
            {
                Serial = serial,
                UserContactInfo = userContactInfo,
                UserContactInfoType = userContactInfoType
            });
        }

        /// <inheritdoc />
        public async Task<UserMobileAuthInfo> GetUserMobileAuthInfo(string userId)
        {
            // Reads the token info from the same path the create calls post to.
            return await ApiGetAsync<UserMobileAuthInfo>($"user/{userId}/mobileauth");
        }

        /// <inheritdoc />
        public async Task<MobileAuthUpdateInfo> UpdateUserMobileAuthToken(string userId,
            string userContactInfo = null,
            string userContactInfoType = null)
        {
            // A PATCH on the create path, reusing the MobileAuthTokenInfo body with only the
            // contact fields set.
            return await ApiPatchAsync<MobileAuthUpdateInfo>($"user/{userId}/mobileauth", new MobileAuthTokenInfo
            {
                UserContactInfo = userContactInfo,
                UserContactInfoType = userContactInfoType
            });
        }

        /// <inheritdoc />
        public async Task ResendUserMobileAuthActivationCode(string userId,
            string userContactInfo, string userContactInfoType)
        {
            // The same contact-only body shape again, posted to activationcode. No reply is read.
            await ApiPostAsync($"user/{userId}/mobileauth/activationcode", new MobileAuthTokenInfo
            {
                UserContactInfo = userContactInfo,
                UserContactInfoType = userContactInfoType
            });
        }

        /// <inheritdoc />
        public async Task SetMobileAuthDeviceThumbprint(string userId, string deviceThumbprint)
        {
            // The thumbprint string is the whole body.
            await ApiPostAsync($"user/{userId}/mobileauth/thumbprint", deviceThumbprint);
        }

        /// <inheritdoc />
        public async Task DeleteUserMobileAuthToken(string userId)
        {
            // RemoveUserAuthenticationData calls this delete for the mobile method.
            await ApiDeleteAsync($"user/{userId}/mobileauth");
        }

        #endregion

        #region MyDSS Desktop

        public async Task<UserMyDssDeskAuthInfo> SetUserMyDssAuthToken(string userId, string serial)
        {
            // The serial is the raw body. The desktop auth record the service returns is passed
            // back.
            return await ApiPostAsync<UserMyDssDeskAuthInfo>($"user/{userId}/mydssauth", serial);
        }

        public async Task<UserMyDssDeskAuthInfo> GetUserMyDssAuthInfo(string userId)
        {
            return await ApiGetAsync<UserMyDssDeskAuthInfo>($"user/{userId}/mydssauth");
        }

        public async Task DeleteUserMyDssAuthToken(string userId)
        {
            // RemoveUserAuthenticationData calls this delete for the mydssdesk method.
            await ApiDeleteAsync($"user/{userId}/mydssauth");
        }

        #endregion

        #region MyDSS

        public async Task<UserMyDssAuthInfo> GetUserMyDssAuthTokenInfo(string userId)
        {
            // Reads the mydss path, which is separate from the mydssauth path used by the desktop
            // methods above.
            return await ApiGetAsync<UserMyDssAuthInfo>($"user/{userId}/mydss");
        }

        public async Task<MyDssCreatedKeyInfoEx> CreateUserMyDssInitializationData(string userId,
            MyDssKInitRequest request)
        {
            // The request object is the body. The created key info comes back as
            // MyDssCreatedKeyInfoEx.
            return await ApiPostAsync<MyDssCreatedKeyInfoEx>($"user/{userId}/mydss/init", request);
        }

        public async Task<MyDssCreatedKeyInfoEx> GetUserMyDssInitializationData(string userId)
        {
            // Fetching initialization data is a POST with no body to init/get, not a GET.
            return await ApiPostAsync<MyDssCreatedKeyInfoEx>($"user/{userId}/mydss/init/get");
        }

        public async Task ResendUserMyDssInitializationDataActivationCode(string userId,
            MyDssAuthRequestTokenInfo request)
        {
            // The generic overload deserializes a MyDssCreatedKeyInfoEx reply, which is dropped
            // because this method returns nothing.
            await ApiPostAsync<MyDssCreatedKeyInfoEx>($"user/{userId}/mydss/init/resendotp", request);
        }

        public async Task DeleteUserMyDssInitializationData(string userId)
        {
            // Deletion is a bodiless POST to init/delete, not an HTTP DELETE. The typed reply is
            // discarded.
            await ApiPostAsync<MyDssCreatedKeyInfoEx>($"user/{userId}/mydss/init/delete");
        }

        public async Task<MyDssVerificationData> GetUserMyDssVerificationData(string userId, string keyId)
        {
            // The key id travels in the body as Kid rather than in the path. All four per-key
            // MyDSS calls below follow this pattern.
            return await ApiPostAsync<MyDssVerificationData>($"user/{userId}/mydss/verify/get",
                new MyDssGetVerificationDataRequest
                {
                    Kid = keyId
                });
        }

        public async Task<MyDssKeyInfo> SetUserMyDssDeviceLockoutState(string userId, string keyId, bool lockout)
        {
            // Kid and the lock flag share one body, and the updated key record is returned.
            return await ApiPostAsync<MyDssKeyInfo>($"user/{userId}/mydss/lockout",
                new MyDssLockoutDeviceRequest
                {
                    Kid = keyId,
                    Lock = lockout
                });
        }

        public async Task DeleteUserMyDssKey(string userId, string keyId)
        {
            // Removing a key is also a POST, to mydss/delete, and no reply is read.
            await ApiPostAsync($"user/{userId}/mydss/delete",
                new MyDssDeleteKeyRequest
                {
                    Kid = keyId
                });
        }

        public async Task<MyDssKeyInfo> AssignUserMyDssKey(string userId, string keyId)
        {
            // Posts to mydss/assign with Kid in the body and returns the resulting key record.
            return await ApiPostAsync<MyDssKeyInfo>($"user/{userId}/mydss/assign",
                new MyDssAssignKeyRequest
                {
                    Kid = keyId
                });
        }

        #endregion

        #region Authentication cheme

        /// <summary>
        /// The primary authentication methods can be set only with level = 0.
        /// The exception is the MyDSS probing authentication scheme.
        /// </summary>

        private static readonly List<string> PrimaryAuthMethods = new List<string>
        {
            "http://schemas.microsoft.com/ws/2012/09/identity/authenticationmethod/none",
            "http://dss.nortavio.ru/identity/authenticationmethod/password",
            "http://dss.nortavio.ru/identity/authenticationmethod/certificate",
            "http://dss.nortavio.ru/identity/authenticationmethod/saml",
            "http://dss.nortavio.ru/identity/authenticationmethod/mydss"
        };

        /// <summary>
        /// Maps each supported method URI to the path segment the REST API expects, e.g. the
        /// certificate URI to cert and the saml URI to external. Its keys are the only URIs the
        /// three scheme methods below accept.
        /// </summary>
        private static readonly Dictionary<string, string> AuthMethodRestApiAliases = new Dictionary<string, string>
        {
            { "http://schemas.microsoft.com/ws/2012/09/identity/authenticationmethod/none", "idonly" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/password", "password" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/certificate", "cert" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/saml", "external" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/otpviasms", "otpviasms" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/otpviaemail", "otpviaemail" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/oath", "oath" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/simauth", "simauth" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/mobile", "mobileauth" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/rutoken", "rutokenauth" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/jctoken", "jctokenauth" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/mydssdesk", "mydssauth" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/mo", "mo" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/mtmo", "mtmo" },
            { "http://dss.nortavio.ru/identity/authenticationmethod/mydss", "mydss" }
        };

        /// <inheritdoc />
        public async Task AssignAuthenticationMethod(string userId, string methodUri, int level)
        {
            // Membership in the alias table is the only validity check. An unknown URI throws
            // invalid_uri before any request is made.
            if (!AuthMethodRestApiAliases.ContainsKey(methodUri)) throw new UmsClientProvisionException("invalid_uri");

            // Primary methods other than mydss take no level. For example, password at level 0
            // posts to user/7/authmethod/password, while password at level 2 throws
            // invalid_authentication_scheme without sending anything.
            if (PrimaryAuthMethods.Contains(methodUri) && methodUri != "http://dss.nortavio.ru/identity/authenticationmethod/mydss")
            {
                if (level != 0) throw new UmsClientProvisionException("invalid_authentication_scheme");
                await ApiPostAsync($"user/{userId}/authmethod/{AuthMethodRestApiAliases[methodUri]}");
            }
            else
            {
                // Every other known method, mydss included, sends its level in the query, e.g.
                // oath at level 1 gives user/7/authmethod/oath?level=1. The level's range is not
                // checked here.
                await ApiPostAsync($"user/{userId}/authmethod/{AuthMethodRestApiAliases[methodUri]}?level={level}");
            }
        }

        /// <inheritdoc />
        public async Task<IList<AuthenticationInfo>> GetUserAuthenticationScheme(string userId)
        {
            // Returns the user's methods as a concrete List, exposed through IList.
            return await ApiGetAsync<List<AuthenticationInfo>>($"user/{userId}/authmethod");
        }

        /// <inheritdoc />
        public async Task RemoveAuthenticationMethod(string userId, string methodUri)
        {
            if (!AuthMethodRestApiAliases.ContainsKey(methodUri)) throw new UmsClientProvisionException("invalid_uri");
            // The indexer runs only after the ContainsKey check, so it cannot throw
            // KeyNotFoundException. No level is sent with the removal.
            await ApiDeleteAsync($"user/{userId}/authmethod/{AuthMethodRestApiAliases[methodUri]}");
        }

        /// <inheritdoc />
        public async Task RemoveUserAuthenticationData(string userId, string methodUri)
        {
            // Applies the same table check as the other scheme methods, even though the switch
            // below only uses some of the URIs.
            if (!AuthMethodRestApiAliases.ContainsKey(methodUri)) throw new UmsClientProvisionException("invalid_uri");

            // Each factor that has stored data is cleared by its delete method above. The known
            // URIs with no case here (none, password, certificate, saml, mo, mtmo and mydss) fall
            // through and finish without any request.
            switch (methodUri)
            {
                case "http://dss.nortavio.ru/identity/authenticationmethod/otpviasms":
                    // The SMS method is tied to the single phone number, so that is what gets
                    // deleted, not an entry of the phones list.
                    await DeleteUserPhoneNumber(userId);
                    break;
                case "http://dss.nortavio.ru/identity/authenticationmethod/otpviaemail":
                    // Likewise, the email method clears the single email address through
                    // DeleteUserEmail.
                    await DeleteUserEmail(userId);
                    break;
                case "http://dss.nortavio.ru/identity/authenticationmethod/simauth":
                    await DeleteUserSimAuthToken(userId);
                    break;
                case "http://dss.nortavio.ru/identity/authenticationmethod/oath":
                    await DeleteUserOtpToken(userId);
                    break;
                case "http://dss.nortavio.ru/identity/authenticationmethod/mobile":
                    await DeleteUserMobileAuthToken(userId);
                    break;
                case "http://dss.nortavio.ru/identity/authenticationmethod/airkey":
                    throw new NotImplementedException();
                case "http://dss.nortavio.ru/identity/authenticationmethod/rutoken":
                    throw new NotImplementedException();
                case "http://dss.nortavio.ru/identity/authenticationmethod/jctoken":
                    throw new NotImplementedException();
                case "http://dss.nortavio.ru/identity/authenticationmethod/mydssdesk":
                    // The desktop URI maps to the mydssauth token. The mydss URI itself has no
                    // case in this switch.
                    await DeleteUserMyDssAuthToken(userId);
                    break;
            }
        }

        /// <inheritdoc />
        public async Task<string> GetUserRawAuthenticationData(string userId, string[] authnMethods, UserRawAuthDataFormats format)
        {
            // The user id goes in the body rather than the path, so every user shares the
            // user/rawauthdata route. The method list and format travel with it.
            return await ApiPostAsync<string>("user/rawauthdata", new UserRawAuthDataRequest
            {
                UserId = userId,
                AuthnMethods = authnMethods,
                Format = format
            });
        }

        #endregion

        #region Policy

        /// <inheritdoc />
        public async Task SetUserOperationPolicy(string userId, IList<DSSActions> operations)
        {
            // The action list is the body, and no reply is read.
            await ApiPostAsync($"user/{userId}/operationpolicy", operations);
        }

        /// <inheritdoc />
        public async Task<IList<OperationPolicy>> GetUserOperationPolicy(string userId)
        {
            return await ApiGetAsync<List<OperationPolicy>>($"user/{userId}/operationpolicy");
        }

        /// <inheritdoc />
        public async Task SetUserAccessPolicy(string userId, IList<DSSActions> operations)
        {
            // Same body shape as SetUserOperationPolicy, sent to the accesspolicy path.
            await ApiPostAsync($"user/{userId}/accesspolicy", operations);
        }

        /// <inheritdoc />
        public async Task<IList<AccessPolicy>> GetUserAccessPolicy(string userId)
        {
            return await ApiGetAsync<List<AccessPolicy>>($"user/{userId}/accesspolicy");
        }

        #endregion

        #region Filtration

        public async Task<UserRecordsResponse> GetUsers(UserRecordsRequest request)
        {
            // The two GetUsers overloads are chosen by request type at compile time. This one
            // posts to users, the RDN-based one to usersbyrdns, and both return the same response
            // type.
            return await ApiPostAsync<UserRecordsResponse>("users", request);
        }

        public async Task<UserRecordsResponse> GetUsers(UserRecordsByRdnsRequest request)
        {
            return await ApiPostAsync<UserRecordsResponse>("usersbyrdns", request);
        }

        public async Task<TokenRecordsResponse> GetAuthnTokens(TokenRecordsRequest request)
        {
            // Token filtering has its own path but follows the same POST-request, typed-response
            // pattern.
            return await ApiPostAsync<TokenRecordsResponse>("authntokens", request);
        }

        #endregion


        /// <summary>
        /// Decides how the HttpClient is built: a configured provider leaves it alone, otherwise a
        /// certificate-bearing client is created here.
        /// </summary>
        protected override void Initialize()
        {
            // Base setup runs before any certificate handling.
            base.Initialize();

            // With an HttpClientProvider configured, no certificate is loaded and
            // operatorCertificate stays null, which Dispose tolerates.
            if (Options.HttpClientProvider != null)
                return;

            // The constructor accepts only this options type, which is what this cast relies on.
            var ummjOptions = (UserManagementRestClientOptions) Options;

            // A certificate provider delegate takes precedence over the thumbprint and store
            // location, and it is invoked once here.
            if (ummjOptions.OperatorCertificateProvider != null)
            {
                var operatorCert = ummjOptions.OperatorCertificateProvider();
                // Kept in the field so Dispose can release it.
                operatorCertificate = operatorCert;

                // WebRequestHandler presents the certificate for TLS client authentication.
                // UseCookies = false means cookies set by responses are not stored or sent back.
                HttpClient = new HttpClient(new WebRequestHandler
                {
                    ClientCertificates = {operatorCert},
                    UseCookies = false
                });
            }
            else
            {
                // Without a provider, the certificate is looked up in the certificate store by
                // thumbprint and store location.
                var operatorCert = RestUtils.GetCertificateFromStore(ummjOptions.OperatorCertificateThumbprint,
                    ummjOptions.OperatorCertificateStoreLocation);
                operatorCertificate = operatorCert;

                // Same handler setup as the provider branch, so both paths yield an identically
                // configured client.
                HttpClient = new HttpClient(new WebRequestHandler
                {
                    ClientCertificates = {operatorCert},
                    UseCookies = false
                });
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The base is disposed first, whatever the disposing flag.
            base.Dispose(disposing);

            // The certificate is released only on the explicit disposal path, not from a
            // finalizer.
            if (!disposing) return;
            // The null-conditional covers the provider case, in which Initialize returned before
            // setting the field.
            operatorCertificate?.Dispose();
        }

        /// <summary>
        /// Set by Initialize when it builds its own HttpClient and released in Dispose. It stays
        /// null when a provider supplies the client.
        /// </summary>
        private X509Certificate2 operatorCertificate;

        #region UmsErrorCodes

        /// <summary>
        /// Holds the service's error code strings as constants. Some of them equal the literals
        /// this class passes to UmsClientProvisionException, such as InvalidUri with invalid_uri
        /// and InvalidAuthScheme with invalid_authentication_scheme.
        /// </summary>
        private static class UmsErrorCodes
        {
            public const string AccessDenied = "access_denied";
            public const string UserNotFound = "user_not_found";
            public const string TokenNotFound = "token_not_found";
            public const string TransactionNotFound = "transaction_not_found";
            public const string WrongOperation = "wrong_operation";
            public const string InternalError = "internal_error";
            public const string InvalidIdentifiers = "invalid_identifiers";
            public const string InvalidIssuer = "invalid_issuer";
            public const string InvalidGroup = "invalid_group";
            /// <summary>
            /// Its value is invalid_unique_identifiers, which differs from InvalidIdentifiers
            /// above.
            /// </summary>
            public const string InvalidIdentifier = "invalid_unique_identifiers";
            public const string InvalidLogin = "invalid_login";
            public const string InvalidPhone = "invalid_phone";
            public const string InvalidEmail = "invalid_email";
            public const string InvalidRdns = "invalid_rdns";
            public const string InvalidSerial = "invalid_serial";
            public const string InvalidSyncOtp = "invalid_sync_otp";
            public const string InvalidToken = "invalid_token";
            public const string InvalidProfile = "invalid_profile";
            public const string InvalidUri = "invalid_uri";
            public const string InvalidAuthnMethods = "invalid_authn_method";
            public const string InvalidAuthScheme = "invalid_authentication_scheme";
            public const string AuthnMethodNotConfirmed = "authn_method_not_confirmed";
            public const string InvalidParams = "invalid_params";
            public const string InvalidContactInfo = "invalid_contact_info";
            public const string InvalidActivationCode = "invalid_activation_code";
            public const string InvalidUserProperty = "invalid_user_property";
            public const string InvalidFilter = "invalid_filter";
        }

        #endregion
    }
}
