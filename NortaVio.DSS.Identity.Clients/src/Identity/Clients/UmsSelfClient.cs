/*
 * Wraps a REST user-management service for the calling user's own account, turning each public
 * method into one request through the inherited ApiGetAsync, ApiPostAsync, ApiPatchAsync and
 * ApiDeleteAsync helpers with a fixed relative path. Arguments go into the path, the query string
 * or the request body, and typed responses are returned to the caller. The client keeps no
 * per-request state: its only data are two static lookup tables that map authentication-method
 * URIs to short REST aliases and mark which URIs are primary methods. AssignAuthenticationMethod
 * and RemoveAuthenticationMethod check a URI against these tables and throw
 * UmsClientProvisionException with an error-code string before any request is sent.
 * RemoveUserAuthenticationData reuses the per-method delete calls defined earlier in the class.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NortaVio.DSS.Common.Clients.Rest;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Common.UserManagementService;
using NortaVio.DSS.Common.UserManagementService.AuthDataInfos;
using NortaVio.DSS.Identity.Models.User;

namespace NortaVio.DSS.Identity.Clients
{
    /// <summary>
    /// Groups all calls under one address suffix, so callers pass no user identifier for most
    /// operations; the userId parameters some methods accept are handled separately by each method.
    /// </summary>
    public class UmsSelfClient : RestClientBase
    {
        /// <summary>
        /// Holds no fields of its own; all connection settings come from options, and the constant
        /// "Bearer" is passed to the base constructor with them.
        /// </summary>
        public UmsSelfClient(RestClientOptions options) 
            : base(options, "Bearer")
        {
        }

        /// <summary>
        /// The base class reads this suffix; every relative path used below, such as "info" or
        /// "phones/{phone}/confirm", is given relative to it.
        /// </summary>
        protected override string BaseAddressSuffix => "self";

        public async Task<UmsUserInfo> GetUserInfo()
        {
            return await ApiGetAsync<UmsUserInfo>("info");
        }

        /// <summary>
        /// The components dictionary is posted as the body, and the string-typed response is
        /// awaited but not returned, so callers only see success or an exception.
        /// </summary>
        public async Task SetUserDistinguishName(IDictionary<int, string> components)
        {
            await ApiPostAsync<string>("dn", components);
        }

        /// <summary>
        /// The response is deserialized as a concrete Dictionary and returned through the
        /// IDictionary interface, matching the shape SetUserDistinguishName sends.
        /// </summary>
        public async Task<IDictionary<int, string>> GetUserDistinguishName()
        {
            return await ApiGetAsync<Dictionary<int, string>>("dn");            
        }

        public async Task<string> GetUserGroup()
        {
            return await ApiGetAsync<string>("group");
        }
        /// <summary>
        /// The new login is escaped with Uri.EscapeDataString before it goes into the query string,
        /// so for example "a b&amp;c" is sent as "a%20b%26c" and cannot add a second parameter; the
        /// body is null.
        /// </summary>
        public async Task SetLocalLogin(string newLogin)
        {
            await ApiPostAsync($"login/local?newLogin={System.Uri.EscapeDataString(newLogin)}", null);
        }

        /// <summary>
        /// The two token values are wrapped in an ExternalLoginTokenInfo object and posted as the
        /// body to "login", the same path GetUserLogins reads from.
        /// </summary>
        public async Task AddExternalLogin(string subjectToken, string subjectTokenType)
        {
            await ApiPostAsync("login", new ExternalLoginTokenInfo
            {
                SubjectToken = subjectToken,
                SubjectTokenType = subjectTokenType
            });
        }

        public async Task<IList<ExternalLoginInfo>> GetUserLogins()
        {
            return await ApiGetAsync<List<ExternalLoginInfo>>("login");
        }

        /// <summary>
        /// Sends DELETE to "login" with no identifier in the path or body, so which login is
        /// affected is decided by the service.
        /// </summary>
        public async Task DeleteUserLogin()
        {
            await ApiDeleteAsync(@"login");
        }

        /// <summary>
        /// POST with no body; the string the service returns is passed back to the caller
        /// unchanged.
        /// </summary>
        public async Task<string> ResetPassword()
        {
            return await ApiPostAsync<string>("password");
        }

        #region Phones API

        /// <summary>
        /// Phone-list calls put the phone value straight into the path as an interpolated segment,
        /// e.g. "phones/{phone}/confirm", and return the service's UserContactInfo for that entry.
        /// </summary>
        public async Task<List<UserContactInfo>> GetUserPhones()
        {
            return await ApiGetAsync<List<UserContactInfo>>("phones");
        }

        /// <summary>
        /// The phone string itself is the POST body, unlike the later calls that carry it in the
        /// path.
        /// </summary>
        public async Task<UserContactInfo> AddUserPhone(string phone)
        {
            return await ApiPostAsync<UserContactInfo>("phones", phone);
        }

        /// <summary>
        /// Sends no body; the phone in the path is the only input.
        /// </summary>
        public async Task<UserContactInfo> ConfirmUserPhone(string phone)
        {
            return await ApiPostAsync<UserContactInfo>($"phones/{phone}/confirm");
        }

        /// <summary>
        /// Passes an explicit null body and returns nothing, while the two neighbouring
        /// confirmation calls return the updated UserContactInfo.
        /// </summary>
        public async Task RequireUserPhoneConfirmation(string phone)
        {
            await ApiPostAsync($"phones/{phone}/requireconfirm", null);
        }

        /// <summary>
        /// The confirmation code is the whole POST body, and the phone identifies the entry through
        /// the path.
        /// </summary>
        public async Task<UserContactInfo> SubmitUserPhoneConfirmation(string phone, string confirmationCode)
        {
            return await ApiPostAsync<UserContactInfo>($"phones/{phone}/submitconfirm", confirmationCode);
        }

        /// <summary>
        /// The boolean is sent as the body, so both setting and clearing the flag use the same
        /// path, with true or false deciding which.
        /// </summary>
        public async Task<UserContactInfo> SetUserPrimaryPhone(string phone, bool primary)
        {
            return await ApiPostAsync<UserContactInfo>($"phones/{phone}/primary", primary);
        }

        /// <summary>
        /// Same pattern as SetUserPrimaryPhone: the flag travels as the body of
        /// "phones/{phone}/notification".
        /// </summary>
        public async Task<UserContactInfo> SetUserNotificationPhone(string phone, bool notification)
        {
            return await ApiPostAsync<UserContactInfo>($"phones/{phone}/notification", notification);
        }

        /// <summary>
        /// Uses the body-less ApiPostAsync overload and returns nothing; only the path identifies
        /// the phone.
        /// </summary>
        public async Task SetUserSecondaryAuthPhone(string phone)
        {
            await ApiPostAsync($"phones/{phone}/secondaryauth");
        }

        /// <summary>
        /// Deletes one entry from the "phones" list, which is a different resource from the single
        /// "phonenumber" removed by DeleteUserPhoneNumber.
        /// </summary>
        public async Task DeleteUserPhoneInfo(string phone)
        {
            await ApiDeleteAsync($"phones/{phone}", null);
        }

        /// <summary>
        /// Writes the single "phonenumber" resource, separate from the multi-entry "phones" list
        /// above; the number string is the POST body.
        /// </summary>
        public async Task SetUserPhoneNumber(string phoneNumber)
        {
            await ApiPostAsync("phonenumber", phoneNumber);
        }

        public async Task<UserPhoneInfo> GetUserPhoneInfo()
        {
            return await ApiGetAsync<UserPhoneInfo>("phonenumber");
        }

        /// <summary>
        /// RemoveUserAuthenticationData calls this for the otpviasms method URI.
        /// </summary>
        public async Task DeleteUserPhoneNumber()
        {
            await ApiDeleteAsync("phonenumber", null);
        }

        #endregion

        #region Emails API

        /// <summary>
        /// Email-list calls mirror the phone-list calls path for path, with "emails" in place of
        /// "phones" and the address inserted as a path segment.
        /// </summary>
        public async Task<List<UserContactInfo>> GetUserEmails()
        {
            return await ApiGetAsync<List<UserContactInfo>>("emails");
        }

        /// <summary>
        /// The address string is the POST body, as in AddUserPhone.
        /// </summary>
        public async Task<UserContactInfo> AddUserEmail(string email)
        {
            return await ApiPostAsync<UserContactInfo>("emails", email);
        }

        public async Task<UserContactInfo> ConfirmUserEmail(string email)
        {
            return await ApiPostAsync<UserContactInfo>($"emails/{email}/confirm");
        }

        public async Task RequireUserEmailConfirmation(string email)
        {
            await ApiPostAsync($"emails/{email}/requireconfirm", null);
        }

        public async Task<UserContactInfo> SubmitUserEmailConfirmation(string email, string confirmationCode)
        {
            // The confirmation code is the body and the address identifies the entry through the
            // path.
            return await ApiPostAsync<UserContactInfo>($"emails/{email}/submitconfirm", confirmationCode);
        }

        public async Task<UserContactInfo> SetUserPrimaryEmail(string email, bool primary)
        {
            // The flag is the body, so one path serves both true and false.
            return await ApiPostAsync<UserContactInfo>($"emails/{email}/primary", primary);
        }

        public async Task<UserContactInfo> SetUserNotificationEmail(string email, bool notification)
        {
            return await ApiPostAsync<UserContactInfo>($"emails/{email}/notification", notification);
        }

        public async Task SetUserSecondaryAuthEmail(string email)
        {
            await ApiPostAsync($"emails/{email}/secondaryauth");
        }

        public async Task DeleteUserEmailInfo(string email)
        {
            // Deletes one list entry; unlike DeleteUserPhoneInfo it uses the ApiDeleteAsync
            // overload without an explicit null second argument.
            await ApiDeleteAsync($"emails/{email}");
        }

        /// <summary>
        /// Reads the singular "email" resource, which is distinct from the "emails" list.
        /// </summary>
        public async Task<UserEmailInfo> GetUserEmailInfo()
        {
            return await ApiGetAsync<UserEmailInfo>("email");
        }

        public async Task SetUserEmail(string email)
        {
            await ApiPostAsync("email", email);
        }

        /// <summary>
        /// RemoveUserAuthenticationData calls this for the otpviaemail method URI.
        /// </summary>
        public async Task DeleteUserEmail()
        {
            await ApiDeleteAsync("email", null);
        }

        #endregion

        #region OTP API

        /// <summary>
        /// The serial and both OTP values are packed into one OtpTokenInfo body and posted to
        /// "oath"; nothing is returned.
        /// </summary>
        public async Task SetUserOtpToken(string serial, string firstOtp, string secondOtp)
        {
            OtpTokenInfo tokenInfo = new OtpTokenInfo
            {
                Serial = serial,
                FirstOtp = firstOtp,
                SecondOtp = secondOtp
            };

            await ApiPostAsync("oath", tokenInfo);
        }

        public async Task<UserOtpTokenInfo> GetUserOtpTokenInfo()
        {
            return await ApiGetAsync<UserOtpTokenInfo>("oath");
        }

        /// <summary>
        /// RemoveUserAuthenticationData calls this for the oath method URI.
        /// </summary>
        public async Task DeleteUserOtpToken()
        {
            await ApiDeleteAsync("oath", null);
        }

        #endregion

        #region SimAuth API

        /// <summary>
        /// The ICCID and profile id go into a SimAuthTokenInfo body posted to "simauth".
        /// </summary>
        public async Task SetUserSimAuthToken(string iccid, string profileId)
        {
            SimAuthTokenInfo simAuthTokenInfo = new SimAuthTokenInfo
            {
                IccId = iccid,
                ProfileId = profileId
            };

            await ApiPostAsync("simauth", simAuthTokenInfo);
        }

        public async Task<UserSimAuthInfo> GetUserSimAuthInfo()
        {
            return await ApiGetAsync<UserSimAuthInfo>("simauth");
        }

        /// <summary>
        /// Uses PATCH on the same "simauth" path, with the short key id as the whole body.
        /// </summary>
        public async Task UpdateUserSimAuthToken(short keyId)
        {
            await ApiPatchAsync("simauth", keyId);
        }

        /// <summary>
        /// The enum value is interpolated with its ToString, so a defined member's name becomes the
        /// last path segment; the string response is returned as is.
        /// </summary>
        public async Task<string> SendUserSimAuthLifecycleMessage(LifecycleMessageType messageType)
        {
            return await ApiPostAsync<string>($"simauth/message/{messageType}");
        }

        /// <summary>
        /// POST with no body; the typed result is returned directly.
        /// </summary>
        public async Task<SimAuthChangeKeyRequestResult> SendUserSimAuthChangeKeyRequest()
        {
            return await ApiPostAsync<SimAuthChangeKeyRequestResult>("simauth/changekeymessage");
        }

        /// <summary>
        /// Получает состояие отправленного ранее сообщения
        /// </summary>
        /// <param name="userId">Уникальный идентификатор пользователя</param>
        /// <param name="transactionId">Идентификатор отправленного ранее сообщения, полученный с методом SendSimAuthLifecycleMessage</param>
        /// <returns>Статус отправленного ранее сообщения</returns>
        public async Task<SimAuthLifecycleMessageStatus> GetUserSimAuthLifecycleMessageStatus(string userId, string transactionId) 
        {
            // Uses the same "simauth/message/" prefix as SendUserSimAuthLifecycleMessage but with
            // GET, and puts the transaction id where the message type goes on POST.
            return await ApiGetAsync<SimAuthLifecycleMessageStatus>($"simauth/message/{transactionId}");
        }

        /// <summary>
        /// RemoveUserAuthenticationData calls this for the simauth method URI.
        /// </summary>
        public async Task DeleteUserSimAuthToken()
        {
            await ApiDeleteAsync("simauth");
        }
        #endregion

        #region MobileAuth API

        /// <summary>
        /// Both SetUserMobileAuthToken overloads post a MobileAuthTokenInfo to "mobileauth"; this
        /// one leaves NeedXmlKeyInfo and KeyInfoPinCode at their defaults and reads a
        /// MobileAuthCreateInfo. A call with three string arguments binds here, because the other
        /// overload also requires needXmlKeyInfo.
        /// </summary>
        public async Task<MobileAuthCreateInfo> SetUserMobileAuthToken(string userId, string userContactInfo = null,
            string userContactInfoType = null)
        {
            MobileAuthTokenInfo tokenInfo = new MobileAuthTokenInfo
            {
                UserContactInfo = userContactInfo,
                UserContactInfoType = userContactInfoType
            };

            return await ApiPostAsync<MobileAuthCreateInfo>("mobileauth", tokenInfo);
        }

        /// <summary>
        /// Sets the XML key-info flag and the optional PIN in the body and reads the extended
        /// MobileAuthCreateInfoEx from the same path.
        /// </summary>
        public async Task<MobileAuthCreateInfoEx> SetUserMobileAuthToken(string userId, string userContactInfo,
            string userContactInfoType, bool needXmlKeyInfo, string keyInfoPinCode = null)
        {
            MobileAuthTokenInfo tokenInfo = new MobileAuthTokenInfo
            {
                UserContactInfo = userContactInfo,
                UserContactInfoType = userContactInfoType,
                NeedXmlKeyInfo = needXmlKeyInfo,
                KeyInfoPinCode = keyInfoPinCode,
            };

            return await ApiPostAsync<MobileAuthCreateInfoEx>("mobileauth", tokenInfo);
        }

        /// <summary>
        /// Posts to "mobileauth/assign" and identifies an existing token by serial instead of
        /// creating one; the contact fields may stay null.
        /// </summary>
        public async Task<UserMobileAuthInfo> AssignUserMobileAuthToken(string userId, string serial, 
            string userContactInfo = null, string userContactInfoType = null)
        {
            AssignMobileAuthTokenInfo tokenInfo = new AssignMobileAuthTokenInfo
            {
                Serial = serial,
                UserContactInfo = userContactInfo,
                UserContactInfoType = userContactInfoType
            };

            return await ApiPostAsync<UserMobileAuthInfo>("mobileauth/assign", tokenInfo);
        }

        public async Task<UserMobileAuthInfo> GetUserMobileAuthInfo()
        {
            return await ApiGetAsync<UserMobileAuthInfo>("mobileauth");
        }

        /// <summary>
        /// Builds the same body shape as the short create overload but sends it with PATCH and
        /// reads a MobileAuthUpdateInfo.
        /// </summary>
        public async Task<MobileAuthUpdateInfo> UpdateUserMobileAuthToken(string userId, string userContactInfo = null,
            string userContactInfoType = null)
        {
            MobileAuthTokenInfo tokenInfo = new MobileAuthTokenInfo
            {
                UserContactInfo = userContactInfo,
                UserContactInfoType = userContactInfoType
            };

            return await ApiPatchAsync<MobileAuthUpdateInfo>("mobileauth", tokenInfo);
        }

        /// <summary>
        /// Posts the contact fields to "mobileauth/activationcode" and returns nothing.
        /// </summary>
        public async Task ResendUserMobileAuthActivationCode(string userId, string userContactInfo, string userContactInfoType)
        {
            MobileAuthTokenInfo tokenInfo = new MobileAuthTokenInfo
            {
                UserContactInfo = userContactInfo,
                UserContactInfoType = userContactInfoType
            };

            await ApiPostAsync("mobileauth/activationcode", tokenInfo);
        }

        /// <summary>
        /// The thumbprint string is the whole POST body.
        /// </summary>
        public async Task SetMobileAuthDeviceThumbprint(string deviceThumbprint)
        {
            await ApiPostAsync("mobileauth/thumbprint", deviceThumbprint);
        }

        /// <summary>
        /// RemoveUserAuthenticationData calls this for the mobile method URI.
        /// </summary>
        public async Task DeleteUserMobileAuthToken()
        {
            await ApiDeleteAsync("mobileauth");
        }

        #endregion

        #region DssDeskAuth API
        /// <summary>
        /// The serial string is the POST body; the service's UserMyDssDeskAuthInfo is returned.
        /// </summary>
        public async Task<UserMyDssDeskAuthInfo> SetUserMyDssAuthToken(string serial)
        {
            return await ApiPostAsync<UserMyDssDeskAuthInfo>("mydssauth", serial);
        }

        public async Task<UserMyDssDeskAuthInfo> GetUserMyDssAuthInfo()
        {
            return await ApiGetAsync<UserMyDssDeskAuthInfo>("mydssauth");
        }

        /// <summary>
        /// RemoveUserAuthenticationData calls this for the mydssdesk method URI.
        /// </summary>
        public async Task DeleteUserMyDssAuthToken()
        {
            await ApiDeleteAsync("mydssauth");
        }

        /// <summary>
        /// Reads the "mydss" path rather than "mydssauth", and deserializes into UserMyDssAuthInfo,
        /// not the desk type used by the methods above.
        /// </summary>
        public async Task<UserMyDssAuthInfo> GetUserMyDssAuthTokenInfo()
        {
            return await ApiGetAsync<UserMyDssAuthInfo>("mydss");
        }

        #endregion

        #region MyDssAuth API

        /// <summary>
        /// Every call in this region uses POST, including reads ("init/get", "verify/get") and
        /// deletions ("init/delete", "delete"), with key ids carried in the body as Kid.
        /// </summary>
        public async Task<MyDssCreatedKeyInfoEx> CreateUserMyDssInitializationData(MyDssKInitRequest request)
        {
            return await ApiPostAsync<MyDssCreatedKeyInfoEx>("mydss/init", request);
        }

        public async Task<MyDssCreatedKeyInfoEx> GetUserMyDssInitializationData()
        {
            return await ApiPostAsync<MyDssCreatedKeyInfoEx>("mydss/init/get");
        }

        /// <summary>
        /// The response is typed as MyDssCreatedKeyInfoEx but is awaited and not returned, so
        /// callers get only completion or an exception.
        /// </summary>
        public async Task ResendUserMyDssInitializationDataActivationCode(string userId, MyDssAuthRequestTokenInfo request)
        {
            await ApiPostAsync<MyDssCreatedKeyInfoEx>("mydss/init/resendotp", request);
        }

        /// <summary>
        /// Same as the resend call: a typed POST whose result is not passed back.
        /// </summary>
        public async Task DeleteUserMyDssInitializationData()
        {
            await ApiPostAsync<MyDssCreatedKeyInfoEx>("mydss/init/delete");
        }

        public async Task<MyDssVerificationData> GetUserMyDssVerificationData(string keyId)
        {
            // The key id is wrapped in a request object instead of going into the path.
            var request = new MyDssGetVerificationDataRequest { Kid = keyId };
            return await ApiPostAsync<MyDssVerificationData>("mydss/verify/get", request);                                               
        }

        public async Task<MyDssKeyInfo> SetUserMyDssDeviceLockoutState(string keyId, bool lockout)
        {
            // Lock true or false travels in the same request, so one path both locks and unlocks a
            // key.
            var request = new MyDssLockoutDeviceRequest { Kid = keyId, Lock = lockout };
            return await ApiPostAsync<MyDssKeyInfo>("mydss/lockout", request);
        }

        public async Task DeleteUserMyDssKey(string keyId)
        {
            var request = new MyDssDeleteKeyRequest { Kid = keyId };
            // Uses the untyped POST overload; no response is read.
            await ApiPostAsync("mydss/delete", request);
        }

        public async Task<MyDssKeyInfo> AssignUserMyDssKey(string keyId)
        {
            var request = new MyDssAssignKeyRequest { Kid = keyId };
            return await ApiPostAsync<MyDssKeyInfo>("mydss/assign", request);
        }       

        #endregion

        #region Authentication controller actions
        /// <summary>
        /// Список методов аутентификации, которые можно использовать в качестве первичного метода (username/password, client_certificate, SAML).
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
        /// Алиасы URI методов аутентификации в обращениях к серверу UMS REST API.         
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
            { "http://dss.nortavio.ru/identity/authenticationmethod/mydss", "mydss" },
        };

        /// <summary>
        /// Each value here is used as the message of a UmsClientProvisionException; within this
        /// class only InvalidUri and InvalidAuthScheme are thrown.
        /// </summary>
        private static class UmsErrorCodes
        {
            public const string AccessDenied = @"access_denied";
            public const string UserNotFound = @"user_not_found";
            public const string TokenNotFound = @"token_not_found";
            public const string TransactionNotFound = @"transaction_not_found";
            public const string WrongOperation = @"wrong_operation";
            public const string InternalError = @"internal_error";
            public const string InvalidIdentifiers = @"invalid_identifiers";
            public const string InvalidIssuer = @"invalid_issuer";
            public const string InvalidGroup = @"invalid_group";
            /// <summary>
            /// Its value differs from InvalidIdentifiers on the line above, so the two constants
            /// are not interchangeable.
            /// </summary>
            public const string InvalidIdentifier = @"invalid_unique_identifiers";
            public const string InvalidLogin = @"invalid_login";
            public const string InvalidPhone = @"invalid_phone";
            public const string InvalidEmail = @"invalid_email";
            public const string InvalidRdns = @"invalid_rdns";
            public const string InvalidSerial = @"invalid_serial";
            public const string InvalidSyncOtp = @"invalid_sync_otp";
            public const string InvalidToken = @"invalid_token";
            public const string InvalidProfile = @"invalid_profile";
            public const string InvalidUri = @"invalid_uri";
            public const string InvalidAuthnMethods = @"invalid_authn_method";
            public const string InvalidAuthScheme = @"invalid_authentication_scheme";
            public const string AuthnMethodNotConfirmed = @"authn_method_not_confirmed";
            public const string InvalidParams = @"invalid_params";
            public const string InvalidContactInfo = @"invalid_contact_info";
            public const string InvalidActivationCode = @"invalid_activation_code";
            public const string InvalidUserProperty = @"invalid_user_property";
            public const string InvalidFilter = @"invalid_filter";
        }

        /// <summary>
        /// Устанавливает метод аутентификации. Для первичного метода допускается только уровень 0.
        /// </summary>
        /// <param name="methodUri">URI метода, который передается в запросе</param>
        /// <param name="level">Уровень метода, который передается в запросе</param>
        /// <returns>Поток с асинхронной задачей</returns>
        public async Task AssignAuthenticationMethod(string methodUri, int level)
        {
            // Every URI must be in the alias table; this check runs first so unknown URIs fail
            // before any request and the alias lookups below always find their key.
            if (!AuthMethodRestApiAliases.ContainsKey(methodUri))
            {
                throw new UmsClientProvisionException(UmsErrorCodes.InvalidUri);
            }

            // Primary methods other than the mydss URI must use level 0 and are posted without a
            // level; the mydss URI is in PrimaryAuthMethods but takes the else branch, so its
            // level goes into the query.
            if (PrimaryAuthMethods.Contains(methodUri) && methodUri != "http://dss.nortavio.ru/identity/authenticationmethod/mydss")
            {
                // For example, the password URI with level 1 throws InvalidAuthScheme, and with
                // level 0 it posts to "authmethod/password".
                if (level != 0)
                {
                    throw new UmsClientProvisionException(UmsErrorCodes.InvalidAuthScheme);
                }

                await ApiPostAsync("authmethod/" + AuthMethodRestApiAliases[methodUri]);
            }
            else
            {
                // Non-primary methods carry the level in the query, e.g. the oath URI with level 2
                // posts to "authmethod/oath?level=2".
                await ApiPostAsync($"authmethod/{AuthMethodRestApiAliases[methodUri]}?level={level}");
            }
        }

        /// <summary>
        /// Получает схему аутентификации пользователя
        /// </summary>       
        /// <returns>Схема аутентификации</returns>
        public async Task<IList<AuthenticationInfo>> GetUserAuthenticationScheme()
        {
            // The service's list is deserialized as a List and returned through IList.
            return await ApiGetAsync<List<AuthenticationInfo>>("authmethod");
        }

        /// <summary>
        /// Отключает метод аутентификации
        /// </summary>
        /// <param name="methodUri">URI метода, который передается в запросе</param>
        /// <returns>Поток с асинхронной задачей</returns>
        public async Task RemoveAuthenticationMethod(string methodUri)
        {
            // Same alias-table guard as AssignAuthenticationMethod; an unknown URI throws
            // InvalidUri.
            if (!AuthMethodRestApiAliases.ContainsKey(methodUri))
            {
                throw new UmsClientProvisionException(UmsErrorCodes.InvalidUri);
            }

            // Only the method's alias goes into the path, e.g. the oath URI sends DELETE
            // "authmethod/oath"; no level is involved.
            await ApiDeleteAsync("authmethod/" + AuthMethodRestApiAliases[methodUri]);
        }

        /// <summary>
        /// Отключает все данные пользователя для метода аутентификации
        /// </summary>
        /// <param name="methodUri">URI метода, который передается в запросе</param>
        /// <returns>Поток с асинхронной задачей</returns>
        public async Task RemoveUserAuthenticationData(string methodUri)
        {
            // The guard rejects URIs outside the alias table, so the switch below only sees known
            // methods.
            if (!AuthMethodRestApiAliases.ContainsKey(methodUri))
            {
                throw new UmsClientProvisionException(UmsErrorCodes.InvalidUri);
            }

            // Only six URIs have a matching delete call; a known URI without a case, such as the
            // one aliased "password" or "cert", passes the guard and completes without any
            // request.
            switch (methodUri)
            {
                case "http://dss.nortavio.ru/identity/authenticationmethod/otpviasms":
                    await DeleteUserPhoneNumber();
                    break;

                case "http://dss.nortavio.ru/identity/authenticationmethod/otpviaemail":
                    await DeleteUserEmail();
                    break;

                case "http://dss.nortavio.ru/identity/authenticationmethod/simauth":
                    await DeleteUserSimAuthToken();
                    break;

                case "http://dss.nortavio.ru/identity/authenticationmethod/oath":
                    await DeleteUserOtpToken();
                    break;

                case "http://dss.nortavio.ru/identity/authenticationmethod/mobile":
                    await DeleteUserMobileAuthToken();
                    break;

                case "http://dss.nortavio.ru/identity/authenticationmethod/mydssdesk":
                    await DeleteUserMyDssAuthToken();
                    break;
            }
        }

       
        /// <summary>
        /// Получение необработанных данных проаутентифицированного пользователя
        /// </summary>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="authnMethods">Список методов аутентификации</param>
        /// <param name="format">Формат ответа</param>
        /// <returns>Список необработанных данных аутентификации</returns>
        public async Task<string> GetUserRawAuthenticationData(string userId, string[] authnMethods, UserRawAuthDataFormats format)
        {
            // Unlike most methods here, userId is sent inside the request body together with the
            // method list and the format.
            var request = new UserRawAuthDataRequest
            {
                UserId = userId,
                AuthnMethods = authnMethods,
                Format = format
            };

            // The response is returned as the raw string from the service, in whatever form the
            // requested format selects.
            return await ApiPostAsync<string>("user/rawauthdata", request);           
        }
        #endregion

        #region Operation Policy API   

        /// <summary>
        /// Устанавливает набор операций, которые необходимо проаутентифицировать
        /// </summary>
        /// <param name="operations">Набор операций</param>
        /// <returns>Задача</returns>
        public async Task SetUserOperationPolicy(IList<DSSActions> operations)
        {
            // The whole operations list is the POST body; GetUserOperationPolicy reads from the
            // same path.
            await ApiPostAsync("operationpolicy", operations);
        }

        /// <summary>
        /// Получает список операций, которые необходимо проаутентифицировать
        /// </summary>       
        /// <returns>Список операций</returns>
        public async Task<IList<OperationPolicy>> GetUserOperationPolicy()
        {
            // Returned as IList over the deserialized List of OperationPolicy entries.
            return await ApiGetAsync<List<OperationPolicy>>("operationpolicy");
        }

        #endregion

        #region Access Policy API   

        /// <summary>
        /// Устанавливает набор операций, к которым необходимо предоставить доступ
        /// </summary>
        /// <param name="operations">Набор операций</param>
        /// <returns>Задача</returns>
        public async Task SetUserAccessPolicy(IList<DSSActions> operations)
        {
            // Mirrors SetUserOperationPolicy, posting the operations list to "accesspolicy"
            // instead.
            await ApiPostAsync("accesspolicy", operations);
        }

        /// <summary>
        /// Получает список операций, к которым необходимо предоставить доступ
        /// </summary>
        /// <returns>Список операций</returns>
        public async Task<IList<AccessPolicy>> GetUserAccessPolicy()
        {
            // Returned as IList over the deserialized List of AccessPolicy entries.
            return await ApiGetAsync<List<AccessPolicy>>("accesspolicy");
        }

        #endregion
    }

    /// <summary>
    /// Ошибка при работе с протоколом UserManagementService по REST
    /// </summary>
    public class UmsClientProvisionException : DssClientException
    {
        public UmsClientProvisionException() { }
        /// <summary>
        /// This is the constructor the client uses; the message it receives is a UmsErrorCodes
        /// value such as "invalid_uri", not free text.
        /// </summary>
        public UmsClientProvisionException(string message) : base(message) { }
        public UmsClientProvisionException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
