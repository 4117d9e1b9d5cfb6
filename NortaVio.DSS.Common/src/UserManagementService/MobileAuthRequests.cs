/*
 * Plain request and response shapes for password change, generation and reset, external login, and
 * MyDss and mobile authentication tokens. None of them carry DataContract attributes. Password
 * reset has two forms: ResetPasswordRequest lists typed notification destinations, while
 * ResetPasswordRequestInternal splits destinations into separate phone and email lists, each with
 * its own OTP flag.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.AnalyticsService;

namespace NortaVio.DSS.Common.UserManagementService
{
    public class ChangePasswordRequest
    {
        public string OldPassword { get; set; }
        public string Password { get; set; }
    }

    public class GeneratePasswordRequest
    {
        public string OldPassword { get; set; }
    }

    public class ResetPasswordRequest
    {
        public List<ResetPasswordNotificationDestination> NotificationDestinations { get; set; }
        public bool ReturnRawPassword { get; set; }
        /// <summary>
        /// Nullable, so null leaves the printed password format unspecified and a
        /// DocumentFormatEnum value selects one.
        /// </summary>
        public DocumentFormatEnum? ReturnPrintedPasswordFormat { get; set; }
    }

    public class ResetPasswordRequestInternal
    {
        public bool OtpPhoneDestination { get; set; }
        public List<string> PhoneDestinations { get; set; }
        public bool OtpEmailDestination { get; set; }
        public List<string> EmailDestinations { get; set; }
        /// <summary>
        /// Nullable like ReturnPrintedPasswordFormat in the public request, so null leaves the
        /// print format unset.
        /// </summary>
        public DocumentFormatEnum? PrintFormat { get; set; }
        public bool ReturnRawPassword { get; set; }
    }

    public class ResetPasswordNotificationDestination
    {
        public ContactInfoType Type { get; set; }
        public string Value { get; set; }
    }

    public class ResetPasswordResponse
    {
        public string Password { get; set; }
        /// <summary>
        /// Raw bytes of the printed password form, named by PrintFormName.
        /// </summary>
        public byte[] PrintForm { get; set; }
        public string PrintFormName { get; set; }
    }

    public class ExternalLoginInfo
    {
        public string Login { get; set; }
        public string IssuerName { get; set; }
    }

    public class ExternalLoginTokenInfo
    {
        public string SubjectToken { get; set; }
        public string SubjectTokenType { get; set; }
    }

    /// <summary>
    /// Adds KeyId to the contact fields inherited from MyDssAuthRequestTokenInfo, so an instance
    /// can be passed wherever a request token info is accepted.
    /// </summary>
    public class MyDssAuthTokenInfo : MyDssAuthRequestTokenInfo
    {
        public string KeyId { get; set; }
    }

    public class MyDssAuthRequestTokenInfo
    {
        public string UserContactInfo { get; set; }
        public string UserContactInfoType { get; set; }
    }

    public class MobileAuthTokenInfo
    {
        public string UserContactInfo { get; set; }
        public string UserContactInfoType { get; set; }
        public bool NeedXmlKeyInfo { get; set; }
        public string KeyInfoPinCode { get; set; }
        public bool DelayedActivation { get; set; }
    }

    /// <summary>
    /// Adds a serial to the mobile auth token fields, so an instance can be passed wherever
    /// MobileAuthTokenInfo is accepted.
    /// </summary>
    public class AssignMobileAuthTokenInfo : MobileAuthTokenInfo
    {
        public string Serial { get; set; }
    }
}
