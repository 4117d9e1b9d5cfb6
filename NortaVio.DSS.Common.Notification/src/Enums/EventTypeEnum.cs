/*
 * Lists the kinds of event the notification code can refer to: user, admin, certificate and
 * request actions, document operations, confirmations and authentication-method changes. Most
 * members take their value implicitly as one more than the member before. A few explicit
 * assignments reset that count, and the trailing numeric comments record the value each member
 * ends up with. Success and failure outcomes mostly sit as adjacent pairs, and members marked
 * Obsolete still hold their numbers.
 */
namespace NortaVio.DSS.Common.Notification.Enums
{
    /// <summary>
    /// The underlying type is int by default. Implicit values run on from the previous member, so
    /// inserting or removing a member shifts every later value up to the next explicit assignment,
    /// and the trailing comments would then no longer match.
    /// </summary>
    public enum EventTypeEnum
    {
        /// <summary>
        /// Zero is the value an uninitialised field of this type holds, so a default event type
        /// reads as Unknown.
        /// </summary>
        Unknown = 0,
        UserCreated,
        UserCreatedByAdmin,
        UserCreateFail,
        UserAccountChanged,
        UserAccountChangeFail,
        UserPasswordChanged,
        UserPasswordChangeFail,
        UserPhoneChangeFail,
        UserPasswordReset,
        UserDeleted,
        UserDeleteFail,
        AdminCreated,
        AdminCreateFail,
        AdminDeleted,
        AdminDeleteFail,
        AdminAccountChanged,
        AdminAccountChangeFail,
        UserEnterConfirmation,
        UserPhoneConfirmation,
        CertificateCreated,
        RequestCreated,
        RequestCreateFail,
        RequestDeleted,
        RequestDeletedAll,
        CertRequestsRequested,
        CertRequestRequested,
        CertificatesRequested,
        CertificateRequested,
        RevokeRequestsRequested,
        CertRequestContentRequested,
        CertificateContentRequested,
        RevokeRequestContentRequested,
        ServicePolicyRequested,
        DocumentSignSuccess,
        DocumentSignFail,
        DocumentEncrypted,
        DocumentEncryptionFail,
        DocumentDecrypted,
        DocumentDecryptionFail,
        CertRequestAccepted,
        CertRequestDeclined,
        RegRequestAccepted,
        RegRequestDeclined,
        RevokeRequestAccepted,
        RevokeRequestDeclined,
        CertificateDeleted,
        CertificateDeletedAll,
        CertificateRevoke,
        CertificateHold,
        CertificateUnhold,
        CertificatePinChanged,
        CertificatePinChangeFail,
        CertificateSetDefault,
        CertificateSetDefaultFail,
        CertificateResetDefault,
        CertificateResetDefaultFail,
        OTP,
        CertificateInstalled,
        UniServerEnter,
        UniServerOtp,
        UserAccountStateChanged,
        UserAuthenticationPassed,
        UserAuthenticationFailed,
        SmsVerificationPassed,
        SmsVerificationFailed,
        UserPhoneChanged,
        UserPhoneConfirmationFail,
        UserPhoneConfirmationOtp,
        /// <summary>
        /// The obsolete SimAuth members keep their slots: SimAuthSuccess is 69, and 70, 71 and 72
        /// follow implicitly. System.Obsolete without the error flag makes any use of them compile
        /// with a warning only.
        /// </summary>
        [System.Obsolete]
        SimAuthSuccess,
        [System.Obsolete]
        SimAuthFailUserCanceledAuthentication,
        [System.Obsolete]
        SimAuthFailAppletNotActivated,
        [System.Obsolete]
        SimAuthFailByTimeOut,
        /// <summary>
        /// The explicit 74 skips 73, so no member has the value 73; the member after this one
        /// continues at 75.
        /// </summary>
        [System.Obsolete]
        SimAuthFailAppletIsLocked = 74,
        [System.Obsolete]
        SimAuthFailUserCanceledActivation,
        /// <summary>
        /// Implicit again: 75 plus one gives 76.
        /// </summary>
        OtaNotification,
        /// <summary>
        /// Declared out of numeric order: this member is pinned to 80 and the three after it to 77,
        /// 78 and 79, so the email group covers 77 to 80 with no duplicate.
        /// </summary>
        UserEmailChangeFail = 80,
        UserEmailConfirmationOtp = 77,
        UserEmailChanged = 78,
        UserEmailConfirmationFail = 79,
        /// <summary>
        /// Pinned to 81, one above the highest email value, so implicit numbering restarts cleanly:
        /// 82 and 83 follow, which is why the next comment reads 84.
        /// </summary>
        UserMobileAuthSecretKeyInfo = 81,
        MobileAuthTransactionConfirmation,
        MobileAuthUserEnterConfirmation,
        AuthenticationSchemeChanged,       // 84
        AuthenticationSchemeChangeFail,
        AddExternalLogin,  // 86
        AddExternalLoginFail,
        RemoveExternalLogin,
        RemoveExternalLoginFail,
        EnhanceSignature,  // 90
        EnhanceSignatureFail,
        SecondaryAuthLogin,
        SecondaryAuthSign,
        SecondaryAuthSignDocs,
        SecondaryAuthDecrypt,
        SecondaryAuthCreateRequest,
        SecondaryAuthChangePin,
        SecondaryAuthRenewCert,
        SecondaryAuthRevokeCert,
        SecondaryAuthHoldCert,
        SecondaryAuthUnholdCert,
        SecondaryAuthDeleteCert,
        SecondaryAuthDeleteCerts,
        SecondaryAuthPrivateKeyAccess,
        CertificateSetFriendlyName,
        CertificateSetFriendlyNameFail,
        /// <summary>
        /// The inline numbers here match the implicit count, for example
        /// SecondaryAuthPrivateKeyAccess at 104 and the friendly-name pair at 105 and 106, which
        /// gives 107 here.
        /// </summary>
        GlonassUserActivated,       // 107
        GlonassUserActivationFail,  // 108
        GlonassUserDeactivated,     // 109
        GlonassUserDeactivationFail,// 110
        GlonassUserReactivated,     // 111
        GlonassUserReactivationFail,// 112
        GlonassCertificateCreated,  // 113
        GlonassCertificateCreationFail, // 114
        AirKeyAuthUserEnterConfirmation, // 115
        AirKeyAuthTransactionConfirmation,  //116
        UserAirKeyAuthSecretKeyInfo, //117
        AuthenticationResultCallback, // 118
        ScopeConfirmation, // 119
        TestMessage, // 120
        UserMobileAuthSendQrCodeByEmail, // 121
        SimAuthAppletActivated, // 122
        SimAuthEnabled, // 123
        SimAuthDisabled, // 124
        MobileAuthEnabled, // 125
        MobileAuthDisabled, // 126
        DocumentSignWithConfirmationSuccess,  // 127
        DocumentSignWithConfirmationFail, // 128
        /// <summary>
        /// These three continue the count at 129, 130 and 131, which the next commented value 132
        /// confirms.
        /// </summary>
        OperationConfirmed,
        AuthenticationCompleted,
        OperationDeclined,
        SimAuthCallbackAuthentication,  // 132
        SimAuthCallbackChangePin,
        SimAuthCallbackChangeKey,
        SimAuthCallbackGetStatus,
        SimAuthCallbackActivation,
        CertificateCreatedWithConfirmation,     // 137
        CertificateCreationWithConfirmationFail,
        DocumentDecryptionWithConfirmation, // 139
        DocumentDecryptionWithConfirmationFail,
        CertificateRenewWithConfirmation,       // 141
        CertificateRenewWithConfirmationFail,
        CertificateRevocationFail,
        CertificateRevocationWithConfirmation,
        CertificateRevocationWithConfirmationFail,
        CertificateHoldFail,    // 146
        CertificateHoldWithConfirmation,
        CertificateHoldWithConfirmationFail,
        CertificateUnholdFail,
        CertificateUnholdWithConfirmation,
        CertificateUnholdWithConfirmationFail,
        CertificateDeleteFail, //152
        CertificateDeleteWithConfirmation,
        CertificateDeleteWithConfirmationFail,
        RequestCreatedWithConfirmation,
        RequestCreatedWithConfirmationFail,
        PinChangedWithConfirmation,   // 157
        PinChangeWithConfirmationFail,
        CertificateDeleteAllWithConfirmation,// 159

        /// <summary>
        /// The count continues from 159 without a gap, giving 160 and 161.
        /// </summary>
        TransactionTokenCreated, // 160
        TransactionTokenCreationFail,// 161

        //---------------------------------- Start Authentication methods events -----------

        SamlAuthMethodDeleteFail,             // 162
        SamlAuthMethodDeleted,                // 163
        SamlAuthMethodAssignationFail,        // 164
        SamlAuthMethodAssigned,               // 165

        /// <summary>
        /// Each authentication method in this section gets four consecutive values in the order
        /// DeleteFail, Deleted, AssignationFail, Assigned; the SAML group above starts at 162, so
        /// this one starts at 166.
        /// </summary>
        OtpSmsAuthMethodDeleteFail,           // 166
        OtpSmsAuthMethodDeleted,              // 167
        OtpSmsAuthMethodAssignationFail,      // 168
        OtpSmsAuthMethodAssigned,             // 169

        OAthAuthMethodDeleteFail,             // 170
        OAthAuthMethodDeleted,                // 171
        OAthAuthMethodAssignationFail,        // 172
        OAthAuthMethodAssigned,               // 173

        OtpEmailAuthMethodDeleteFail,         // 174
        OtpEmailAuthMethodDeleted,            // 175
        OtpEmailAuthMethodAssignationFail,    // 176
        OtpEmailAuthMethodAssigned,           // 177

        SimAuthMethodDeleteFail,              // 178
        SimAuthMethodDeleted,                 // 179
        SimAuthMethodAssignationFail,         // 180
        SimAuthMethodAssigned,                // 181

        MobileAuthMethodDeleteFail,           // 182
        MobileAuthMethodDeleted,              // 183
        MobileAuthMethodAssignationFail,      // 184
        MobileAuthMethodAssigned,             // 185

        MtmoAuthMethodDeleteFail,             // 186
        MtmoAuthMethodDeleted,                // 187
        MtmoAuthMethodAssignationFail,        // 188
        MtmoAuthMethodAssigned,               // 189

        MoAuthMethodDeleteFail,               // 190
        MoAuthMethodDeleted,                  // 191
        MoAuthMethodAssignationFail,          // 192
        MoAuthMethodAssigned,                 // 193

        AirkeyAuthMethodDeleteFail,           // 194
        AirkeyAuthMethodDeleted,              // 195
        AirkeyAuthMethodAssignationFail,      // 196
        AirkeyAuthMethodAssigned,             // 197

        MyDssAuthMethodDeleteFail,            // 198
        MyDssAuthMethodDeleted,               // 199
        MyDssAuthMethodAssignationFail,       // 200
        MyDssAuthMethodAssigned,              // 201

        /// <summary>
        /// PushNotification breaks the four-member pattern at 202, so the IdOnly group starts at
        /// 203 and every later group moves up by one.
        /// </summary>
        PushNotification,    // 202

        IdOnlyAuthMethodDeleteFail,           // 203
        IdOnlyAuthMethodDeleted,              // 204
        IdOnlyAuthMethodAssignationFail,      // 205
        IdOnlyAuthMethodAssigned,             // 206

        CertificateAuthMethodDeleteFail,      // 207
        CertificateAuthMethodDeleted,         // 208
        CertificateAuthMethodAssignationFail, // 209
        CertificateAuthMethodAssigned,        // 210

        PasswordAuthMethodDeleteFail,         // 211
        PasswordAuthMethodDeleted,            // 212
        PasswordAuthMethodAssignationFail,    // 213
        PasswordAuthMethodAssigned,           // 214

        //---------------------------------- End Authentication methods events --------------

        // Cloud CSP (DSS) 
        CloudCspUsed, // 215

        /// <summary>
        /// The last member, 216; a member appended after it would implicitly get 217.
        /// </summary>
        InstanceConfigurationChanged // 216
    }
}
