/*
 * Builds DSSMessage notifications for user, operator and contact events. Each public factory picks
 * an event type and a set of recipients, then writes named string parameters with Set. Recipients
 * come from the caller's ClaimsIdentity, a phone, an email, or an empty DestinationDictionary when
 * the factory adds none. Identity-based factories read login, realm, user id, delegate fields and
 * role from claims through the private helpers at the bottom, which return string.Empty instead of
 * null when a claim is missing or empty. GetGenericEventMessage holds the shared identity pattern;
 * several factories call it and then add event-specific parameters.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Utils.Extensions;

namespace NortaVio.DSS.Common.Notification.Notify
{
    /// <summary>
    /// The class has no fields, so each call builds and returns a fresh message that shares no
    /// state with other calls.
    /// </summary>
    public static class NotificationHelper
    {
        /// <summary>
        /// Role is fixed to Admins rather than read from the role claim. State holds one of two
        /// fixed text values, selected by isLocked. The other fields are the same set that
        /// GetGenericEventMessage writes.
        /// </summary>
        public static DSSMessage GetUserAccountStateChangedMessage(ClaimsIdentity operatorIdentity, bool isLocked)
        {
            // Null is rejected before any claim or Name is read, the same way
            // GetGenericEventMessage does it.
            if (operatorIdentity == null)
                throw new ArgumentNullException("operatorIdentity");
            var msg = new DSSMessage(DestinationDictionary.FromIdentity(operatorIdentity), EventTypeEnum.UserAccountStateChanged);
            msg.Set("Login", operatorIdentity.Name);
            msg.Set("Role", "Admins");
            msg.Set("Realm", GetUserRealm(operatorIdentity));
            msg.Set("UserID", GetUserId(operatorIdentity));
            msg.Set("DelegatedUserID", GetDelegatedUserId(operatorIdentity));
            msg.Set("DelegateUserLogin", GetDelegatedUserLogin(operatorIdentity));
            msg.Set("State", isLocked ? "Заблокирована" : "Разблокирована");
            return msg;
        }
        public static DSSMessage GetUserAuthenticatedMessage(ClaimsIdentity user)
        {
            return GetGenericEventMessage(EventTypeEnum.UserAuthenticationPassed, user);
        }

        /// <summary>
        /// This phone-only variant addresses the message to the phone and sets no parameters,
        /// because it has no identity to read fields from.
        /// </summary>
        public static DSSMessage GetUserAuthenticatedMessage(string phone)
        {
            return new DSSMessage(DestinationDictionary.FromPhone(phone), EventTypeEnum.UserAuthenticationPassed);
        }

        /// <summary>
        /// AccessDeniedReason is added on top of the generic identity fields, and reason is passed
        /// to Set unchanged.
        /// </summary>
        public static DSSMessage GetUserAuthenticationFailedMessage(ClaimsIdentity user, string reason)
        {
            var result = GetGenericEventMessage(EventTypeEnum.UserAuthenticationFailed, user);
            result.Set("AccessDeniedReason", reason);
            return result;
        }

        /// <summary>
        /// This is the same event as the identity overload, but it has no Login, Realm, UserID or
        /// Role fields, only the recipient phone and the reason.
        /// </summary>
        public static DSSMessage GetUserAuthenticationFailedMessage(string phone, string reason)
        {
            var result = new DSSMessage(DestinationDictionary.FromPhone(phone), EventTypeEnum.UserAuthenticationFailed);
            result.Set("AccessDeniedReason", reason);
            return result;
        }

        public static DSSMessage GetSmsVerificationMessage(ClaimsIdentity user, string challenge, string response, bool result)
        {
            // result selects the event type: true gives UserVerificationPassed and false gives
            // UserVerificationFailed. Challenge and Response are recorded in either case.
            var msg = GetGenericEventMessage(result ? EventTypeEnum.UserVerificationPassed : EventTypeEnum.UserVerificationFailed, user);
            msg.Set("Challenge", challenge);
            msg.Set("Response", response);
            return msg;
        }

        /// <summary>
        /// Recipients come from FromIdentity, but unlike GetGenericEventMessage no DelegatedUserID
        /// or DelegateUserLogin fields are written.
        /// </summary>
        public static DSSMessage GetOtpMessage(ClaimsIdentity user, string otp, string documentInfo, bool formatted)
        {
            var msg = new DSSMessage(DestinationDictionary.FromIdentity(user), EventTypeEnum.OTP);
            msg.Set("OTP", otp);
            msg.Set("Login", user.Name);
            msg.Set("UserID", GetUserId(user));
            msg.Set("Realm", GetUserRealm(user));
            // Exactly one of two keys is written: formatted true stores documentInfo under
            // FormattedDocumentInfo and false stores it under DocumentInfo. A reader of the
            // message has to check for both keys.
            msg.Set(formatted ? "FormattedDocumentInfo" : "DocumentInfo", documentInfo);
            var role = user.GetClaimValue(ClaimTypes.Role);
            // An identity with no role claim, or an empty one, yields Role Users, while a role
            // claim of Admins passes through unchanged. The same fallback is repeated in the other
            // builders that take a ClaimsIdentity, except GetUserAccountStateChangedMessage.
            msg.Set("Role", string.IsNullOrEmpty(role) ? "Users" : role);
            return msg;
        }

        /// <summary>
        /// This minimal overload for a bare phone sets only OTP.
        /// </summary>
        public static DSSMessage GetOtpMessage(string phone, string otp)
        {
            var msg = new DSSMessage(DestinationDictionary.FromPhone(phone), EventTypeEnum.OTP);
            msg.Set("OTP", otp);
            return msg;
        }

        public static DSSMessage GetEnterConfirmationMessage(ClaimsIdentity identity, string otp)
        {
            // This is the generic identity message with the OTP added as its one extra parameter.
            var msg = GetGenericEventMessage(EventTypeEnum.UserEnterConfirmation, identity);
            msg.Set("OTP", otp);
            return msg;
        }

        public static DSSMessage GetPhoneConfirmationOtpMessage(string phone, string otp)
        {
            var msg = new DSSMessage(DestinationDictionary.FromPhone(phone), EventTypeEnum.UserPhoneConfirmationOtp);
            msg.Set("OTP", otp);
            return msg;
        }

        public static DSSMessage GetPhoneConfirmationOtpMessage(ClaimsIdentity user, string phone, string otp)
        {
            // Recipients come from the phone argument, not from the identity. The identity only
            // supplies the UserID, Login, Realm and Role fields.
            var msg = new DSSMessage(DestinationDictionary.FromPhone(phone), EventTypeEnum.UserPhoneConfirmationOtp);
            msg.Set("UserID", GetUserId(user));
            msg.Set("Login", user.Name);
            msg.Set("Realm", GetUserRealm(user));
            msg.Set("OTP", otp);
            var role = user.GetClaimValue(ClaimTypes.Role);
            msg.Set("Role", string.IsNullOrEmpty(role) ? "Users" : role);
            return msg;
        }

        public static DSSMessage GetEmailConfirmationOtpMessage(ClaimsIdentity user, string email, string otp)
        {
            // This has the same shape as the identity phone variant, but the message is addressed
            // to email through FromEmail.
            var msg = new DSSMessage(DestinationDictionary.FromEmail(email), EventTypeEnum.UserEmailConfirmationOtp);
            msg.Set("UserID", GetUserId(user));
            msg.Set("Login", user.Name);
            msg.Set("Realm", GetUserRealm(user));
            msg.Set("OTP", otp);
            string role = user.GetClaimValue(ClaimTypes.Role);
            msg.Set("Role", string.IsNullOrEmpty(role) ? "Users" : role);
            return msg;
        }

        /// <summary>
        /// The delegate fields come from the arguments, which default to empty strings, instead of
        /// from the identity's delegate claims as in GetGenericEventMessage.
        /// </summary>
        public static DSSMessage GetUserAccountChangedMessage(ClaimsIdentity user, string delegatedLogin = "", string delegatedUserId = "")
        {
            var result = new DSSMessage(DestinationDictionary.FromIdentity(user), EventTypeEnum.UserAccountChanged);
            result.Set("Login", user.Name);
            result.Set("Realm", GetUserRealm(user));
            result.Set("UserID", GetUserId(user));
            result.Set("DelegateUserLogin", delegatedLogin);
            result.Set("DelegatedUserID", delegatedUserId);
            string role = user.GetClaimValue(ClaimTypes.Role);
            result.Set("Role", string.IsNullOrEmpty(role) ? "Users" : role);
            return result;
        }

        public static DSSMessage GetUserDeletedMessage(ClaimsIdentity user, string delegatedLogin, string delegatedUserId)
        {
            // The builder starts from an empty DestinationDictionary, so no recipient is added
            // here. The identity only fills the descriptive fields.
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.UserDeleted);
            result.Set("Login", user.Name);
            result.Set("UserID", GetUserId(user));
            result.Set("Realm", GetUserRealm(user));
            result.Set("DelegateUserLogin", delegatedLogin);
            result.Set("DelegatedUserID", delegatedUserId);
            string role = user.GetClaimValue(ClaimTypes.Role);
            result.Set("Role", string.IsNullOrEmpty(role) ? "Users" : role);
            return result;
        }

        public static DSSMessage GetUserPasswordResetMessage(ClaimsIdentity user, string newPassword, string delegatedUserId)
        {
            var result = new DSSMessage(DestinationDictionary.FromIdentity(user), EventTypeEnum.UserPasswordReset);
            result.Set("Login", user.Name);
            result.Set("UserID", GetUserId(user));
            result.Set("Realm", GetUserRealm(user));
            // The new password travels as the Password parameter. DelegatedUserID comes from the
            // argument, and no DelegateUserLogin field is written.
            result.Set("Password", newPassword);
            result.Set("DelegatedUserID", delegatedUserId);
            string role = user.GetClaimValue(ClaimTypes.Role);
            result.Set("Role", string.IsNullOrEmpty(role) ? "Users" : role);
            return result;
        }

        public static DSSMessage GetUserCreatedByAdminMessage(ClaimsIdentity user, string login, string password, string delegatedUserId)
        {
            var result = new DSSMessage(DestinationDictionary.FromIdentity(user), EventTypeEnum.UserCreatedByAdmin);
            result.Set("Login", user.Name);
            result.Set("UserID", GetUserId(user));
            result.Set("Realm", GetUserRealm(user));
            // Login holds user.Name while the login argument goes into DelegateUserLogin, so the
            // two names end up in separate fields.
            result.Set("DelegateUserLogin", login);
            result.Set("Password", password);
            result.Set("DelegatedUserID", delegatedUserId);
            string role = user.GetClaimValue(ClaimTypes.Role);
            result.Set("Role", string.IsNullOrEmpty(role) ? "Users" : role);
            return result;
        }

        public static DSSMessage GetUserCreatedMessage(string login, string userId, string realm)
        {
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.UserCreated);
            result.Set("Login", login);
            // This builder takes plain strings rather than an identity. A null userId becomes an
            // empty string, and Role is fixed to Users.
            result.Set("UserID", userId ?? string.Empty);
            result.Set("Realm", realm);
            result.Set("Role", "Users");
            return result;
        }

        public static DSSMessage GetUserCreateFailMessage(ClaimsIdentity user, string delegatedUserLogin)
        {
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.UserCreateFail);
            result.Set("Login", user.Name);
            result.Set("UserID", GetUserId(user));
            result.Set("Realm", GetUserRealm(user));
            result.Set("DelegateUserLogin", delegatedUserLogin);
            string role = user.GetClaimValue(ClaimTypes.Role);
            result.Set("Role", string.IsNullOrEmpty(role) ? "Users" : role);
            return result;
        }
        /// <summary>
        /// This overload is for when only login and realm are known: UserID is written as an empty
        /// string and Role is fixed to Users.
        /// </summary>
        public static DSSMessage GetUserCreateFailMessage(string login, string realm)
        {
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.UserCreateFail);
            result.Set("Login", login);
            result.Set("UserID", string.Empty);
            result.Set("Realm", realm);
            result.Set("Role", "Users");
            return result;
        }

        public static DSSMessage GetUserAccountChangeFailMessage(ClaimsIdentity user, string delegatedUserLogin = "", string delegateUserId = "")
        {
            // No recipients are added, and the fields follow the identity overload of
            // GetUserCreateFailMessage.
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.UserAccountChangeFail);
            result.Set("Login", user.Name);
            result.Set("UserID", GetUserId(user));
            result.Set("Realm", GetUserRealm(user));
            result.Set("DelegateUserLogin", delegatedUserLogin);
            string role = user.GetClaimValue(ClaimTypes.Role);
            result.Set("Role", string.IsNullOrEmpty(role) ? "Users" : role);
            return result;
        }

        public static DSSMessage GetUserPasswordChangedMessage(ClaimsIdentity user, string newPass)
        {
            var result = GetGenericEventMessage(EventTypeEnum.UserPasswordChanged, user);
            // Password is added through Parameters.Add instead of Set. GetGenericEventMessage
            // writes no Password key, so that call does not leave one behind.
            result.Parameters.Add("Password", newPass);
            return result;
        }

        public static DSSMessage GetUserPasswordChangeFailMessage(ClaimsIdentity user)
        {
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.UserPasswordChangeFail);
            result.Set("Login", user.Name);
            result.Set("UserID", GetUserId(user));
            result.Set("Realm", GetUserRealm(user));
            string role = user.GetClaimValue(ClaimTypes.Role);
            result.Set("Role", string.IsNullOrEmpty(role) ? "Users" : role);
            return result;
        }
        public static DSSMessage GetUserPhoneChangeFailMessage(ClaimsIdentity user)
        {
            // Only the generic identity fields are sent; the failure carries no further detail.
            return GetGenericEventMessage(EventTypeEnum.UserPhoneChangeFail, user);
        }

        public static DSSMessage GetUserEmailChangeFailMessage(ClaimsIdentity user)
        {
            return GetGenericEventMessage(EventTypeEnum.UserEmailChangeFail, user);
        }

        /// <summary>
        /// The operator builders below share one shape: empty destinations, Login from the argument
        /// and Role fixed to Powershell. They differ only in event type.
        /// </summary>
        public static DSSMessage GetOperatorCreatedMessage(string login)
        {
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.AdminCreated);
            result.Set("Login", login);
            result.Set("Role", "Powershell");
            return result;
        }

        public static DSSMessage GetOperatorCreateFailMessage(string login)
        {
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.AdminCreateFail);
            result.Set("Login", login);
            result.Set("Role", "Powershell");
            return result;
        }

        public static DSSMessage GetOperatorDeletedMessage(string login)
        {
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.AdminDeleted);
            result.Set("Login", login);
            result.Set("Role", "Powershell");
            return result;
        }

        public static DSSMessage GetOperatorDeleteFailMessage(string login)
        {
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.AdminDeleteFail);
            result.Set("Login", login);
            result.Set("Role", "Powershell");
            return result;
        }

        public static DSSMessage GetOperatorModifiedMessage(string login)
        {
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.AdminAccountChanged);
            result.Set("Login", login);
            result.Set("Role", "Powershell");
            return result;
        }

        public static DSSMessage GetUserPhoneChangedMessage(ClaimsIdentity user, string newPhone)
        {
            // The message starts from the identity's recipients and then also addresses the new
            // phone by SMS.
            var result = GetGenericEventMessage(EventTypeEnum.UserPhoneChanged, user);
            result.Set("Phone", newPhone);
            // The SMS collection is created only when absent, so Add is never called twice for the
            // same key. If FromIdentity already put an SMS collection in place, the new phone
            // joins its addresses instead of replacing them.
            if (!result.Destinations.ContainsKey(DestinationTypeEnum.SMS))
            {
                result.Destinations.Add(DestinationTypeEnum.SMS, new AddressCollection(DestinationTypeEnum.SMS));
            }
            result.Destinations[DestinationTypeEnum.SMS].Add(new Address { RecipientType = RecipientTypeEnum.User, SendTo = newPhone });
            return result;
        }

        public static DSSMessage GetUserPhoneConfirmedMessage(string phone)
        {
            // The same phone is both the recipient and the Phone parameter.
            var result = new DSSMessage(DestinationDictionary.FromPhone(phone), EventTypeEnum.UserPhoneConfirmation);
            result.Set("Phone", phone);
            return result;
        }

        public static DSSMessage GetUserEmailChangedMessage(string email)
        {
            // The same email is both the recipient and the Email parameter.
            var result = new DSSMessage(DestinationDictionary.FromEmail(email), EventTypeEnum.UserEmailChanged);
            result.Set("Email", email);
            return result;
        }

        public static DSSMessage GetUserPhoneConfirmationFailMessage(string phone)
        {
            // The failure variants add no recipients; the phone or email is recorded only as a
            // parameter.
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.UserPhoneConfirmationFail);
            result.Set("Phone", phone);
            return result;
        }

        public static DSSMessage GetUserEmailConfirmationFailMessage(string email)
        {
            var result = new DSSMessage(new DestinationDictionary(), EventTypeEnum.UserEmailConfirmationFail);
            result.Set("Email", email);
            return result;
        }

        /// <summary>
        /// This is the shared base for several identity messages. Recipients come from
        /// FromIdentity, then Login, Realm, UserID and both delegate fields are read from claims,
        /// and Role gets the Users fallback. Callers add event-specific keys afterwards.
        /// </summary>
        private static DSSMessage GetGenericEventMessage(EventTypeEnum eventType, ClaimsIdentity user)
        {
            // Null is rejected here, before FromIdentity, user.Name or any claim is reached.
            if (user == null)
                throw new ArgumentNullException("user");
            var result = new DSSMessage(DestinationDictionary.FromIdentity(user), eventType);
            result.Set("Login", user.Name);
            result.Set("Realm", GetUserRealm(user));
            result.Set("UserID", GetUserId(user));
            result.Set("DelegatedUserID", GetDelegatedUserId(user));
            result.Set("DelegateUserLogin", GetDelegatedUserLogin(user));
            string role = user.GetClaimValue(ClaimTypes.Role);
            result.Set("Role", string.IsNullOrEmpty(role) ? "Users" : role);
            return result;
        }
		
        /// <summary>
        /// This returns the value of the first issuer claim, or empty when there is none. HasClaim
        /// is checked first, so the result of FindFirst is only dereferenced when a matching claim
        /// exists.
        /// </summary>
        private static string GetUserRealm(ClaimsIdentity user)
        {
            if (user.HasClaim(x => x.Type == "http://dss.nortavio.ru/identity/claims/issuer"))
                return user.FindFirst("http://dss.nortavio.ru/identity/claims/issuer").Value;

            return string.Empty;
        }

        private static string GetUserId(ClaimsIdentity user)
        {
            // FindFirst yields null when the claim is absent. The null-conditional check treats
            // that case and an empty value alike, so callers always get a non-null string.
            var userIdClaim = user.FindFirst("http://dss.nortavio.ru/identity/claims/userid");
            if (!string.IsNullOrEmpty(userIdClaim?.Value))
                return userIdClaim.Value;

            return string.Empty;
        }
		
        private static string GetDelegatedUserId(ClaimsIdentity user)
        {
            // This uses the same pattern as GetUserId, applied to the delegate user id claim, and
            // returns empty when the claim is absent or blank.
            var delegatedUserId = user.FindFirst("http://dss.nortavio.ru/identity/claims/delegateuserid");
            if (!string.IsNullOrEmpty(delegatedUserId?.Value))
                return delegatedUserId.Value;

            return string.Empty;
        }
        private static string GetDelegatedUserLogin(ClaimsIdentity user)
        {
            // This uses the same pattern as GetUserId, applied to the delegate user name claim,
            // and returns empty when the claim is absent or blank.
            var delegatedUserLogin = user.FindFirst("http://dss.nortavio.ru/identity/claims/delegateusername");
            if (!string.IsNullOrEmpty(delegatedUserLogin?.Value))
                return delegatedUserLogin.Value;

            return string.Empty;
        }
    }
}
