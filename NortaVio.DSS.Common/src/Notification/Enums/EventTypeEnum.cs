/*
 * Defines the event codes used for notifications and audit records. Each code is a fixed integer
 * and can carry an AuditCategory attribute and a UiEventInfo attribute. AuditCategory holds a mask
 * built with | from AuditCategoryEnum members. UiEventInfo holds a Russian display label and an
 * EventCategories display group. Code that needs a member's category or label reads these
 * attributes from the enum field, so a member declared without them gives that lookup nothing. The
 * using directive brings in System.ObsoleteAttribute for the [Obsolete] members. Values are
 * explicit rather than positional, so the block declared last can fill gaps in the numbering
 * further up without shifting any other member.
 */
using System;

namespace NortaVio.DSS.Common.Notification.Enums
{
    /// <summary>
    /// No underlying type is declared, so it is int, and there is no [Flags] attribute, so each
    /// value is a single event code rather than a bit set. A cast never checks the number:
    /// (EventTypeEnum)345 holds 345, Enum.IsDefined returns false for it, and ToString gives "345".
    /// The same holds for 73, 221 and 222, which no member uses either. No two members share a
    /// value, so ToString on a defined value yields exactly one name.
    /// </summary>
    public enum EventTypeEnum {
        /// <summary>
        /// Zero is what default(EventTypeEnum) and any unassigned field or array slot hold. An
        /// event whose type was never set therefore reads as Unknown, not as None (550) near the
        /// end. Unknown has no attributes, so neither a category lookup nor a label lookup finds
        /// anything for it.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// A user registering themselves: Info plus AccountSettings in the audit mask, shown in the
        /// UserRegistration group. The failure twin UserCreateFail (3) swaps Info for Error and
        /// keeps both the area flag and the group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Регистрация нового пользователя", EventCategories.UserRegistration)]
        UserCreated = 1,

        /// <summary>
        /// Has the same mask and display group as UserCreated (1), so a category filter cannot tell
        /// the two apart. Only the enum value and the label "creation of a new user by an operator"
        /// separate them.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Создание нового пользователя оператором", EventCategories.UserRegistration)]
        UserCreatedByAdmin = 2,

        /// <summary>
        /// Registration failure: Error plus AccountSettings, in the UserRegistration group shared
        /// with codes 1 and 2.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Ошибка создания пользователя", EventCategories.UserRegistration)]
        UserCreateFail = 3,

        /// <summary>
        /// Change of a user's account data, shown in the UserAccount group rather than
        /// UserRegistration. UserAccountChangeFail (5) is its Error counterpart.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Изменение данных учетной записи пользователя", EventCategories.UserAccount)]
        UserAccountChanged = 4,

        /// <summary>
        /// Same area flag and group as UserAccountChanged (4), with Error in place of Info.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Ошибка при изменении данных учетной записи пользователя", EventCategories.UserAccount)]
        UserAccountChangeFail = 5,

        /// <summary>
        /// A user changing their own password. Compare UserPasswordReset (9), where an operator
        /// generates the new password: it has the same mask and group but a different code.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Изменение пароля пользователем", EventCategories.UserAccount)]
        UserPasswordChanged = 6,

        /// <summary>
        /// Password change failure: Error plus AccountSettings in the UserAccount group, the Error
        /// twin of code 6.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Ошибка при изменении пароля", EventCategories.UserAccount)]
        UserPasswordChangeFail = 7,

        /// <summary>
        /// Failure to change the phone used to confirm operations. Here both the audit area and the
        /// display group are AuthSettings. The success code UserPhoneChanged (66) carries
        /// AccountSettings in its mask, so a filter on the AuthSettings audit flag matches this
        /// failure but not that success.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка при изменении телефона для подтверждения операций",
            EventCategories.AuthSettings)]
        UserPhoneChangeFail = 8,

        /// <summary>
        /// An operator generating a new password for a user, recorded as Info with AccountSettings
        /// and shown under UserAccount.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Генерация нового пароля Оператором", EventCategories.UserAccount)]
        UserPasswordReset = 9,

        /// <summary>
        /// User deletion is shown in the UserRegistration group, alongside creation, rather than
        /// under UserAccount.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Пользователь удалён", EventCategories.UserRegistration)]
        UserDeleted = 10,

        /// <summary>
        /// Error twin of UserDeleted (10), with the same area flag and group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Ошибка при удалении пользователя", EventCategories.UserRegistration)]
        UserDeleteFail = 11,

        /// <summary>
        /// Operator lifecycle codes 12 to 17 mirror the user codes: create, create failure, delete,
        /// delete failure, change, change failure. Each has the same area flag as its user
        /// counterpart.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Создание Оператора", EventCategories.UserRegistration)]
        AdminCreated = 12,

        /// <summary>
        /// Error counterpart of AdminCreated (12).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Ошибка создания Оператора", EventCategories.UserRegistration)]
        AdminCreateFail = 13,

        /// <summary>
        /// Operator deletion, in the UserRegistration group like UserDeleted (10).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Удаление Оператора", EventCategories.UserRegistration)]
        AdminDeleted = 14,

        /// <summary>
        /// Error counterpart of AdminDeleted (14).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Ошибка удаления Оператора", EventCategories.UserRegistration)]
        AdminDeleteFail = 15,

        /// <summary>
        /// Change to an operator's account, shown under UserAccount like the user-side code 4.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Изменение учетной записи Оператора", EventCategories.UserAccount)]
        AdminAccountChanged = 16,

        /// <summary>
        /// Error counterpart of AdminAccountChanged (16).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Ошибка при изменении учетной записи Оператора", EventCategories.UserAccount)]
        AdminAccountChangeFail = 17,

        /// <summary>
        /// Entry into the personal account. The audit mask uses the Confirmation area, but the
        /// display group is UserAccount, not Confirmation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Вход в личный кабинет", EventCategories.UserAccount)]
        UserEnterConfirmation = 18,

        /// <summary>
        /// Phone confirmation succeeded. Its Error counterpart is UserPhoneConfirmationFail (67),
        /// and the OTP sent for this step is UserPhoneConfirmationOtp (68).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение телефона пользователя", EventCategories.UserAccount)]
        UserPhoneConfirmation = 19,

        /// <summary>
        /// Certificate creation carries three flags: Info, PrivateKeyAccess and Certificates. A
        /// filter on either area flag therefore includes it.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Создание сертификата", EventCategories.Certificates)]
        CertificateCreated = 20,

        /// <summary>
        /// Creating a certificate request uses the same three-flag mask as code 20.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Создание запроса на сертификат", EventCategories.Certificates)]
        RequestCreated = 21,

        /// <summary>
        /// Error counterpart of RequestCreated (21), still with PrivateKeyAccess and Certificates.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка создания запроса на сертификат", EventCategories.Certificates)]
        RequestCreateFail = 22,

        /// <summary>
        /// Deleting a single certificate request. RequestDeletedAll (24) is the bulk form and has
        /// an identical mask.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Удаление запроса на сертификат", EventCategories.Certificates)]
        RequestDeleted = 23,

        /// <summary>
        /// Deleting all certificate requests at once, with the same mask and group as the single
        /// deletion (23).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Удаление всех запросов на сертификат", EventCategories.Certificates)]
        RequestDeletedAll = 24,

        /// <summary>
        /// Read-only list request. It is marked Verbose in the mask and shown in the Verbose
        /// display group rather than Certificates, which sets codes 25 to 33 apart from
        /// state-changing certificate events.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Verbose | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Запрос списка запросов", EventCategories.Verbose)]
        CertRequestsRequested = 25,

        /// <summary>
        /// Fetching one certificate request: Verbose plus Certificates, in the Verbose display
        /// group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Verbose | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Запрос запроса на сертификат", EventCategories.Verbose)]
        CertRequestRequested = 26,

        /// <summary>
        /// Listing certificates: Verbose plus Certificates, shown in the Verbose group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Verbose | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Запрос списка сертификатов", EventCategories.Verbose)]
        CertificatesRequested = 27,

        /// <summary>
        /// Fetching a single certificate: Verbose plus Certificates, shown in the Verbose group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Verbose | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Запрос сертификата", EventCategories.Verbose)]
        CertificateRequested = 28,

        /// <summary>
        /// The only member in the 25 to 33 run with a UiEventInfo but no AuditCategory. A label
        /// lookup succeeds for it, while a category lookup finds nothing.
        /// </summary>
        [UiEventInfo("Запрос запроса на отзыв", EventCategories.Verbose)]
        RevokeRequestsRequested = 29,

        /// <summary>
        /// Printable form of a certificate request. Codes 30 to 32 cover the printable forms of a
        /// request, a certificate and a revocation request, all Verbose.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Verbose | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Запрос печатной формы запроса на сертификат", EventCategories.Verbose)]
        CertRequestContentRequested = 30,

        /// <summary>
        /// Printable form of a certificate, Verbose plus Certificates.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Verbose | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Запрос печатной формы сертификата", EventCategories.Verbose)]
        CertificateContentRequested = 31,

        /// <summary>
        /// Printable form of a revocation request, Verbose plus Certificates.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Verbose | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Запрос печатной формы запроса на отзыв", EventCategories.Verbose)]
        RevokeRequestContentRequested = 32,

        /// <summary>
        /// Request for the signing service policy. It is tagged Certificates in the mask and shown
        /// in the Verbose group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Verbose | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Запрос политики сервиса подписи", EventCategories.Verbose)]
        ServicePolicyRequested = 33,

        /// <summary>
        /// Successful document signing: Info, PrivateKeyAccess and Documents. DocumentSignFail (35)
        /// carries Error instead of Info with the same two area flags.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Documents)]
        [UiEventInfo("Подпись документа", EventCategories.Documents)]
        DocumentSignSuccess = 34,

        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Documents)]
        [UiEventInfo("Ошибка подписи документа", EventCategories.Documents)]
        DocumentSignFail = 35,

        /// <summary>
        /// Encryption carries Documents without PrivateKeyAccess. Decryption codes 38 and 39
        /// include it, since decrypting needs the private key and encrypting uses the recipient's
        /// public key.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Documents)]
        [UiEventInfo("Шифрование документа", EventCategories.Documents)]
        DocumentEncrypted = 36,

        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Documents)]
        [UiEventInfo("Ошибка шифрования документа", EventCategories.Documents)]
        DocumentEncryptionFail = 37,

        /// <summary>
        /// Decryption: Info, PrivateKeyAccess and Documents. DocumentDecryptionFail (39) is the
        /// Error twin.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Documents)]
        [UiEventInfo("Расшифрование документа", EventCategories.Documents)]
        DocumentDecrypted = 38,

        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Documents)]
        [UiEventInfo("Ошибка расшифрования документа", EventCategories.Documents)]
        DocumentDecryptionFail = 39,

        /// <summary>
        /// Acceptance of a certificate request: Info plus Certificates, without PrivateKeyAccess.
        /// Codes 40 to 45 are accept and decline pairs for three kinds of request.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Подтверждение запроса на сертификат", EventCategories.Certificates)]
        CertRequestAccepted = 40,

        /// <summary>
        /// Decline of a certificate request, recorded as Info rather than Error because a decline
        /// is an outcome, not a failure.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Отклонение запроса на сертификат", EventCategories.Certificates)]
        CertRequestDeclined = 41,

        /// <summary>
        /// A user's registration request at the certification authority was approved.
        /// RegRequestDeclined (43) is the decline.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Запрос на регистрацию пользователя в УЦ одобрен", EventCategories.Certificates)]
        RegRequestAccepted = 42,

        /// <summary>
        /// Registration request declined, with the same Info plus Certificates mask as the approval
        /// (42).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Запрос на регистрацию пользователя в УЦ отклонен", EventCategories.Certificates)]
        RegRequestDeclined = 43,

        /// <summary>
        /// Revocation request accepted. RevokeRequestDeclined (45) is the decline.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Подтверждение запроса на отзыв", EventCategories.Certificates)]
        RevokeRequestAccepted = 44,

        /// <summary>
        /// Revocation request declined, with the same mask as the acceptance (44).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Отклонение запроса на отзыв", EventCategories.Certificates)]
        RevokeRequestDeclined = 45,

        /// <summary>
        /// Certificate deletion carries PrivateKeyAccess. Its Error form is CertificateDeleteFail
        /// (152), declared further down.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Удаление сертификата", EventCategories.Certificates)]
        CertificateDeleted = 46,

        /// <summary>
        /// Deleting all certificates uses the same three-flag mask as the single deletion (46).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Удаление всех сертификатов", EventCategories.Certificates)]
        CertificateDeletedAll = 47,

        /// <summary>
        /// Certificate revocation. The Error form is CertificateRevocationFail (143), further down.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Отзыв сертификата", EventCategories.Certificates)]
        CertificateRevoke = 48,

        /// <summary>
        /// Suspension of a certificate. The Error form is CertificateHoldFail (146).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Приостановка действия сертификата", EventCategories.Certificates)]
        CertificateHold = 49,

        /// <summary>
        /// Resumption of a suspended certificate. The Error form is CertificateUnholdFail (149).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Возобновление действия сертификата", EventCategories.Certificates)]
        CertificateUnhold = 50,

        /// <summary>
        /// Change of a certificate's PIN, which touches the private key, hence PrivateKeyAccess.
        /// CertificatePinChangeFail (52) follows directly.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Изменение ПИН-кода сертификата", EventCategories.Certificates)]
        CertificatePinChanged = 51,

        /// <summary>
        /// Error twin of CertificatePinChanged (51), with the same area flags.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка при изменении ПИН-кода сертификата", EventCategories.Certificates)]
        CertificatePinChangeFail = 52,

        /// <summary>
        /// Setting the default certificate: Info plus Certificates, without PrivateKeyAccess. Codes
        /// 53 to 56 are set and reset pairs, each followed by its failure.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Назначение сертификата по умолчанию", EventCategories.Certificates)]
        CertificateSetDefault = 53,

        /// <summary>
        /// Failure to set the default certificate.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка при назначении сертификата по умолчанию", EventCategories.Certificates)]
        CertificateSetDefaultFail = 54,

        /// <summary>
        /// Clearing the default certificate.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Снятие сертификата по умолчанию", EventCategories.Certificates)]
        CertificateResetDefault = 55,

        /// <summary>
        /// Failure to clear the default certificate.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка снятия сертификата по умолчанию", EventCategories.Certificates)]
        CertificateResetDefaultFail = 56,

        /// <summary>
        /// One-time password for confirming an operation. Both the audit area and the display group
        /// are Confirmation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Одноразовый пароль для подтверждения операции", EventCategories.Confirmation)]
        OTP = 57,

        /// <summary>
        /// Installing a certificate: Info plus Certificates, without PrivateKeyAccess. Compare
        /// CertificateInstalledFromPfx (403) near the end.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Установка сертификата", EventCategories.Certificates)]
        CertificateInstalled = 58,

        /// <summary>
        /// One code covers both blocking and unblocking an account. The type does not say which
        /// direction happened, and the label names both.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Учетная запись пользователя заблокирована/разблокирована", EventCategories.UserAccount)]
        UserAccountStateChanged = 61,

        /// <summary>
        /// Successful authentication: Info plus Authentication. The Error form is
        /// UserAuthenticationFailed (63).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь успешно аутентифицирован", EventCategories.Authentication)]
        UserAuthenticationPassed = 62,

        /// <summary>
        /// Authentication failure. Second-factor failures use the separate code UserTfaFailed
        /// (217).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Ошибка при аутентификации пользователя", EventCategories.Authentication)]
        UserAuthenticationFailed = 63,

        /// <summary>
        /// The SMS code received from the user checked out. SmsVerificationFailed (65) is the
        /// failing check.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Проверка СМС-сообщения, полученного от пользователя прошла успешно", EventCategories.Authentication)]
        SmsVerificationPassed = 64,

        /// <summary>
        /// Error counterpart of SmsVerificationPassed (64).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Проверка СМС-сообщения, полученного от пользователя завершилась ошибкой", EventCategories.Authentication)]
        SmsVerificationFailed = 65,

        /// <summary>
        /// The phone used for confirmations was changed. The mask uses AccountSettings while the
        /// display group is AuthSettings; its failure code is UserPhoneChangeFail (8).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Изменен телефон пользователя для подтверждения операций", EventCategories.AuthSettings)]
        UserPhoneChanged = 66,

        /// <summary>
        /// Failure to confirm the phone, the Error twin of UserPhoneConfirmation (19). It is shown
        /// under UserAccount.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Ошибка при подтверждении телефона пользователя", EventCategories.UserAccount)]
        UserPhoneConfirmationFail = 67,

        /// <summary>
        /// OTP sent to confirm a phone number, in the Confirmation group like OTP (57).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Одноразовый пароль для подтверждения номера телефона", EventCategories.Confirmation)]
        UserPhoneConfirmationOtp = 68,

        /// <summary>
        /// Carries only [Obsolete]. Any reference to it compiles with a warning, and neither
        /// attribute lookup finds anything.
        /// </summary>
        [Obsolete]
        SimAuthSuccess = 69,

        /// <summary>
        /// Notice from the OTA platform. It carries the Default category and display group, with no
        /// severity flag.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Default)]
        [UiEventInfo("Оповещение OTA платформы", EventCategories.Default)]
        OtaNotification = 76,

        /// <summary>
        /// OTP sent to confirm an email address, the email counterpart of code 68.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Одноразовый пароль для подтверждения адреса электронной почты", EventCategories.Confirmation)]
        UserEmailConfirmationOtp = 77,

        /// <summary>
        /// Change of the email used to confirm operations. The mask uses AccountSettings and the
        /// display group is AuthSettings, as with the phone change (66).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Изменение адреса электронной почты для подтверждения операций", EventCategories.AuthSettings)]
        UserEmailChanged = 78,

        /// <summary>
        /// Failure to confirm the email address, shown under UserAccount. Success is
        /// UserEmailConfirmation (291).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Ошибка при подтверждении адреса электронной почты", EventCategories.UserAccount)]
        UserEmailConfirmationFail = 79,

        /// <summary>
        /// Failure to change the confirmation email, the Error twin of UserEmailChanged (78).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Ошибка изменения адреса электронной почты для подтверждения операций",
            EventCategories.AuthSettings)]
        UserEmailChangeFail = 80,

        /// <summary>
        /// Message carrying the second part of the key information for MobileAuth.
        /// UserAirKeyAuthSecretKeyInfo (117) is the AirKey equivalent.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Вторая часть ключевой информации для MobileAuth", EventCategories.AuthSettings)]
        UserMobileAuthSecretKeyInfo = 81,

        /// <summary>
        /// Obsolete but still attributed. Runtime category and label lookups keep working; only
        /// source references produce a warning.
        /// </summary>
        [Obsolete]
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Изменение схемы аутентификации", EventCategories.AuthSettings)]
        AuthenticationSchemeChanged = 84,

        /// <summary>
        /// Obsolete failure twin of code 84. It keeps its Error plus AuthSettings mask.
        /// </summary>
        [Obsolete]
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка изменения схемы аутентификации", EventCategories.AuthSettings)]
        AuthenticationSchemeChangeFail = 85,

        /// <summary>
        /// Adding an external login. Codes 86 to 89 are add and remove, each followed by its
        /// failure.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Создание внешнего логина", EventCategories.AuthSettings)]
        AddExternalLogin = 86,

        /// <summary>
        /// Failure to add an external login.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка создания внешнего логина", EventCategories.AuthSettings)]
        AddExternalLoginFail = 87,

        /// <summary>
        /// Removing an external login.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление внешнего логина", EventCategories.AuthSettings)]
        RemoveExternalLogin = 88,

        /// <summary>
        /// Failure to remove an external login.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления внешнего логина", EventCategories.AuthSettings)]
        RemoveExternalLoginFail = 89,

        /// <summary>
        /// Enhancing an existing signature: Info plus Documents, without PrivateKeyAccess, unlike
        /// the signing codes 34 and 35.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Documents)]
        [UiEventInfo("Усовершенствование подписи", EventCategories.Documents)]
        EnhanceSignature = 90,

        /// <summary>
        /// Error counterpart of EnhanceSignature (90).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Documents)]
        [UiEventInfo("Ошибка при усовершенствовании подписи", EventCategories.Documents)]
        EnhanceSignatureFail = 91,

        /// <summary>
        /// Codes 92 to 104 confirm, with a second factor, one kind of operation each. All of them
        /// are Info plus Confirmation in the Confirmation group. This one confirms a login.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение входа", EventCategories.Confirmation)]
        SecondaryAuthLogin = 92,

        /// <summary>
        /// Second-factor confirmation for signing a single document. SecondaryAuthSignDocs (94)
        /// covers a package of documents.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение создания подписи документа", EventCategories.Confirmation)]
        SecondaryAuthSign = 93,

        /// <summary>
        /// Confirmation for signing a package of documents.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение создания подписи пакета документов", EventCategories.Confirmation)]
        SecondaryAuthSignDocs = 94,

        /// <summary>
        /// Confirmation for decrypting a document.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение расшифрования документа", EventCategories.Confirmation)]
        SecondaryAuthDecrypt = 95,

        /// <summary>
        /// Confirmation for creating a certificate request.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение создания запроса на сертификат", EventCategories.Confirmation)]
        SecondaryAuthCreateRequest = 96,

        /// <summary>
        /// Confirmation for changing a certificate's PIN.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение изменения ПИН-а на сертификат", EventCategories.Confirmation)]
        SecondaryAuthChangePin = 97,

        /// <summary>
        /// Confirmation for renewing a certificate.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение обновления сертификата", EventCategories.Confirmation)]
        SecondaryAuthRenewCert = 98,

        /// <summary>
        /// Confirmation for revoking a certificate.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение отзыва сертификата", EventCategories.Confirmation)]
        SecondaryAuthRevokeCert = 99,

        /// <summary>
        /// Confirmation for suspending a certificate.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение приостановления действия сертификата", EventCategories.Confirmation)]
        SecondaryAuthHoldCert = 100,

        /// <summary>
        /// Confirmation for resuming a certificate.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение возобновления действия сертификата", EventCategories.Confirmation)]
        SecondaryAuthUnholdCert = 101,

        /// <summary>
        /// Confirmation for deleting one certificate. SecondaryAuthDeleteCerts (103) covers
        /// deleting all of them.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение удаления сертификата", EventCategories.Confirmation)]
        SecondaryAuthDeleteCert = 102,

        /// <summary>
        /// Confirmation for deleting all certificates.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение удаления всех сертификатов", EventCategories.Confirmation)]
        SecondaryAuthDeleteCerts = 103,

        /// <summary>
        /// Confirmation for access to a private key. SecondaryAuthGenKey (218), declared later,
        /// covers key generation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение доступа к закрытому ключу", EventCategories.Confirmation)]
        SecondaryAuthPrivateKeyAccess = 104,

        /// <summary>
        /// Setting a certificate's friendly name: Info plus Certificates. The failure follows as
        /// code 106.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Назначение дружественного имени сертификата", EventCategories.Certificates)]
        CertificateSetFriendlyName = 105,

        /// <summary>
        /// Failure to set a certificate's friendly name.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка назначения дружественного имени сертификата", EventCategories.Certificates)]
        CertificateSetFriendlyNameFail = 106,

        /// <summary>
        /// Codes 107 to 114 are success and failure pairs for ERA-GLONASS users: activate, block,
        /// unblock, then certificate creation. All of them are shown under UserAccount.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Пользователь ЭРА-ГЛОНАСС успешно создан", EventCategories.UserAccount)]
        GlonassUserActivated = 107,

        /// <summary>
        /// Failure to create an ERA-GLONASS user.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Не удалось создать пользователя ЭРА-ГЛОНАСС", EventCategories.UserAccount)]
        GlonassUserActivationFail = 108,

        /// <summary>
        /// ERA-GLONASS user blocked.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Пользователь ЭРА-ГЛОНАСС успешно заблокирован", EventCategories.UserAccount)]
        GlonassUserDeactivated = 109,

        /// <summary>
        /// Failure to block an ERA-GLONASS user.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Не удалось заблокировать пользователя ЭРА-ГЛОНАСС", EventCategories.UserAccount)]
        GlonassUserDeactivationFail = 110,

        /// <summary>
        /// ERA-GLONASS user unblocked.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Пользователь ЭРА-ГЛОНАСС успешно разблокирован", EventCategories.UserAccount)]
        GlonassUserReactivated = 111,

        /// <summary>
        /// Failure to unblock an ERA-GLONASS user.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Не удалось разблокировать пользователя ЭРА-ГЛОНАСС", EventCategories.UserAccount)]
        GlonassUserReactivationFail = 112,

        /// <summary>
        /// The certificate pair switches its audit area to Certificates but keeps the UserAccount
        /// display group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Сертификат пользователя ЭРА-ГЛОНАСС успешно создан", EventCategories.UserAccount)]
        GlonassCertificateCreated = 113,

        /// <summary>
        /// Failure to create the certificate for an ERA-GLONASS user.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Не удалось создать сертификат пользователя ЭРА-ГЛОНАСС", EventCategories.UserAccount)]
        GlonassCertificateCreationFail = 114,

        /// <summary>
        /// Second part of the key information for AirKeyAuth, the AirKey counterpart of code 81.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Вторая часть ключевой информации для AirKeyAuth", EventCategories.AuthSettings)]
        UserAirKeyAuthSecretKeyInfo = 117,

        /// <summary>
        /// Callback message carrying the authentication result. It has the Default category and
        /// group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Default)]
        [UiEventInfo("Callback-сообщение с результатом аутентификации", EventCategories.Default)]
        AuthenticationResultCallback = 118,

        /// <summary>
        /// Confirmation of the usage scope of a token, Info plus Confirmation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение области использования маркера", EventCategories.Confirmation)]
        ScopeConfirmation = 119,

        /// <summary>
        /// Test message with the Default category. TestNotifyMessage (581) at the end carries no
        /// attributes at all.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Default)]
        [UiEventInfo("Тестовое сообщение", EventCategories.Default)]
        TestMessage = 120,

        /// <summary>
        /// Sending the QR code by email, Info plus AuthSettings.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Отправка QR-кода на электронную почту", EventCategories.AuthSettings)]
        UserMobileAuthSendQrCodeByEmail = 121,

        /// <summary>
        /// The SIM-card authentication applet was activated.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Активирован апплет для аутентификации по СИМ-карте", EventCategories.AuthSettings)]
        SimAuthAppletActivated = 122,

        /// <summary>
        /// An operation confirmed. OperationDeclined (131) is the matching decline. The
        /// per-operation codes 349 to 398 split the same outcomes by operation type.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция на ЦИ подтверждена", EventCategories.Confirmation)]
        OperationConfirmed = 129,

        /// <summary>
        /// Authentication completed, without naming the method. Codes 328 to 342 name the method
        /// used.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован", EventCategories.Authentication)]
        AuthenticationCompleted = 130,

        /// <summary>
        /// Decline counterpart of OperationConfirmed (129).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция на ЦИ отклонена", EventCategories.Confirmation)]
        OperationDeclined = 131,

        /// <summary>
        /// Codes 132 to 136 are SIM-auth callbacks. All of them use the Default category and the
        /// Default display group, like the other callback and platform messages.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Default)]
        [UiEventInfo("", EventCategories.Default)]
        SimAuthCallbackAuthentication = 132,

        /// <summary>
        /// SIM-auth callback for a PIN change.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Default)]
        [UiEventInfo("", EventCategories.Default)]
        SimAuthCallbackChangePin = 133,

        /// <summary>
        /// SIM-auth callback for a key change.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Default)]
        [UiEventInfo("", EventCategories.Default)]
        SimAuthCallbackChangeKey = 134,

        /// <summary>
        /// SIM-auth callback for a status request.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Default)]
        [UiEventInfo("", EventCategories.Default)]
        SimAuthCallbackGetStatus = 135,

        /// <summary>
        /// SIM-auth callback for activation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Default)]
        [UiEventInfo("", EventCategories.Default)]
        SimAuthCallbackActivation = 136,

        /// <summary>
        /// Failure codes 143, 146, 149 and 152 pair with the success codes 48, 49, 50 and 46. They
        /// keep PrivateKeyAccess and Certificates, with Error in place of Info.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка отзыва сертификата", EventCategories.Certificates)]
        CertificateRevocationFail = 143,

        /// <summary>
        /// Failure to suspend a certificate, the Error form of CertificateHold (49).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка приостановки срока действия сертификата", EventCategories.Certificates)]
        CertificateHoldFail = 146,

        /// <summary>
        /// Failure to resume a certificate, the Error form of CertificateUnhold (50).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка возобновления срока действия сертификата", EventCategories.Certificates)]
        CertificateUnholdFail = 149,

        /// <summary>
        /// Failure to delete a certificate, the Error form of CertificateDeleted (46).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.PrivateKeyAccess | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка удаления сертификата", EventCategories.Certificates)]
        CertificateDeleteFail = 152,

        /// <summary>
        /// Creation of a transaction token, in the Confirmation area and group. The failure is code
        /// 161.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Создание токена транзакции", EventCategories.Confirmation)]
        TransactionTokenCreated = 160,

        /// <summary>
        /// Failure to create a transaction token.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Ошибка создания токена транзакции", EventCategories.Confirmation)]
        TransactionTokenCreationFail = 161,

        /// <summary>
        /// From here to code 214 each authentication method has four consecutive codes: delete
        /// failure, deleted, assignment failure, assigned. For example, SAML uses 162 to 165. Their
        /// mask holds only AuthSettings, with no Info or Error flag, so a severity filter finds
        /// none of them. Success and failure differ only by value and label.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации SAML", EventCategories.AuthSettings)]
        SamlAuthMethodDeleteFail = 162,

        /// <summary>
        /// SAML method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации SAML", EventCategories.AuthSettings)]
        SamlAuthMethodDeleted = 163,

        /// <summary>
        /// SAML method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации SAML", EventCategories.AuthSettings)]
        SamlAuthMethodAssignationFail = 164,

        /// <summary>
        /// SAML method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации SAML", EventCategories.AuthSettings)]
        SamlAuthMethodAssigned = 165,

        /// <summary>
        /// OTP-SMS quartet, 166 to 169, in the same order as SAML.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации OTP-SMS", EventCategories.AuthSettings)]
        OtpSmsAuthMethodDeleteFail = 166,

        /// <summary>
        /// OTP-SMS method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации OTP-SMS", EventCategories.AuthSettings)]
        OtpSmsAuthMethodDeleted = 167,

        /// <summary>
        /// OTP-SMS method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации OTP-SMS", EventCategories.AuthSettings)]
        OtpSmsAuthMethodAssignationFail = 168,

        /// <summary>
        /// OTP-SMS method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации OTP-SMS", EventCategories.AuthSettings)]
        OtpSmsAuthMethodAssigned = 169,

        /// <summary>
        /// OAth quartet, 170 to 173. The member names and labels spell it "OAth".
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации OAth", EventCategories.AuthSettings)]
        OAthAuthMethodDeleteFail = 170,

        /// <summary>
        /// OAth method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации OAth", EventCategories.AuthSettings)]
        OAthAuthMethodDeleted = 171,

        /// <summary>
        /// OAth method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации OAth", EventCategories.AuthSettings)]
        OAthAuthMethodAssignationFail = 172,

        /// <summary>
        /// OAth method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации OAth", EventCategories.AuthSettings)]
        OAthAuthMethodAssigned = 173,

        /// <summary>
        /// OTP-Email quartet, 174 to 177.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации OTP-Email", EventCategories.AuthSettings)]
        OtpEmailAuthMethodDeleteFail = 174,

        /// <summary>
        /// OTP-Email method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации OTP-Email", EventCategories.AuthSettings)]
        OtpEmailAuthMethodDeleted = 175,

        /// <summary>
        /// OTP-Email method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации OTP-Email", EventCategories.AuthSettings)]
        OtpEmailAuthMethodAssignationFail = 176,

        /// <summary>
        /// OTP-Email method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации OTP-Email", EventCategories.AuthSettings)]
        OtpEmailAuthMethodAssigned = 177,

        /// <summary>
        /// SIM quartet, 178 to 181.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации SIM", EventCategories.AuthSettings)]
        SimAuthMethodDeleteFail = 178,

        /// <summary>
        /// SIM method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации SIM", EventCategories.AuthSettings)]
        SimAuthMethodDeleted = 179,

        /// <summary>
        /// SIM method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации SIM", EventCategories.AuthSettings)]
        SimAuthMethodAssignationFail = 180,

        /// <summary>
        /// SIM method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации SIM", EventCategories.AuthSettings)]
        SimAuthMethodAssigned = 181,

        /// <summary>
        /// The myDSS 1.0 quartet, 182 to 185, uses Mobile in its member names.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации myDSS 1.0", EventCategories.AuthSettings)]
        MobileAuthMethodDeleteFail = 182,

        /// <summary>
        /// myDSS 1.0 method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации myDSS 1.0", EventCategories.AuthSettings)]
        MobileAuthMethodDeleted = 183,

        /// <summary>
        /// myDSS 1.0 method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации myDSS 1.0", EventCategories.AuthSettings)]
        MobileAuthMethodAssignationFail = 184,

        /// <summary>
        /// myDSS 1.0 method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации myDSS 1.0", EventCategories.AuthSettings)]
        MobileAuthMethodAssigned = 185,

        /// <summary>
        /// From this quartet on, the labels drop the method name. The Mtmo, Mo, Airkey, MyDss,
        /// IdOnly, Certificate and Password quartets all share the same four labels, so only the
        /// member name or value tells them apart.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации", EventCategories.AuthSettings)]
        MtmoAuthMethodDeleteFail = 186,

        /// <summary>
        /// Mtmo method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации", EventCategories.AuthSettings)]
        MtmoAuthMethodDeleted = 187,

        /// <summary>
        /// Mtmo method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации", EventCategories.AuthSettings)]
        MtmoAuthMethodAssignationFail = 188,

        /// <summary>
        /// Mtmo method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации", EventCategories.AuthSettings)]
        MtmoAuthMethodAssigned = 189,

        /// <summary>
        /// Mo quartet, 190 to 193.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации", EventCategories.AuthSettings)]
        MoAuthMethodDeleteFail = 190,

        /// <summary>
        /// Mo method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации", EventCategories.AuthSettings)]
        MoAuthMethodDeleted = 191,

        /// <summary>
        /// Mo method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации", EventCategories.AuthSettings)]
        MoAuthMethodAssignationFail = 192,

        /// <summary>
        /// Mo method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации", EventCategories.AuthSettings)]
        MoAuthMethodAssigned = 193,

        /// <summary>
        /// Airkey quartet, 194 to 197.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации", EventCategories.AuthSettings)]
        AirkeyAuthMethodDeleteFail = 194,

        /// <summary>
        /// Airkey method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации", EventCategories.AuthSettings)]
        AirkeyAuthMethodDeleted = 195,

        /// <summary>
        /// Airkey method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации", EventCategories.AuthSettings)]
        AirkeyAuthMethodAssignationFail = 196,

        /// <summary>
        /// Airkey method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации", EventCategories.AuthSettings)]
        AirkeyAuthMethodAssigned = 197,

        /// <summary>
        /// MyDss quartet, 198 to 201.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации", EventCategories.AuthSettings)]
        MyDssAuthMethodDeleteFail = 198,

        /// <summary>
        /// MyDss method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации", EventCategories.AuthSettings)]
        MyDssAuthMethodDeleted = 199,

        /// <summary>
        /// MyDss method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации", EventCategories.AuthSettings)]
        MyDssAuthMethodAssignationFail = 200,

        /// <summary>
        /// MyDss method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации", EventCategories.AuthSettings)]
        MyDssAuthMethodAssigned = 201,

        /// <summary>
        /// Has no attributes and sits between two quartets; its value 202 is why the IdOnly quartet
        /// starts at 203.
        /// </summary>
        PushNotification = 202,

        /// <summary>
        /// IdOnly quartet, 203 to 206.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации", EventCategories.AuthSettings)]
        IdOnlyAuthMethodDeleteFail = 203,

        /// <summary>
        /// IdOnly method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации", EventCategories.AuthSettings)]
        IdOnlyAuthMethodDeleted = 204,

        /// <summary>
        /// IdOnly method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации", EventCategories.AuthSettings)]
        IdOnlyAuthMethodAssignationFail = 205,

        /// <summary>
        /// IdOnly method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации", EventCategories.AuthSettings)]
        IdOnlyAuthMethodAssigned = 206,
        /// <summary>
        /// Certificate-based method quartet, 207 to 210.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации", EventCategories.AuthSettings)]
        CertificateAuthMethodDeleteFail = 207,

        /// <summary>
        /// Certificate-based method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации", EventCategories.AuthSettings)]
        CertificateAuthMethodDeleted = 208,

        /// <summary>
        /// Certificate-based method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации", EventCategories.AuthSettings)]
        CertificateAuthMethodAssignationFail = 209,

        /// <summary>
        /// Certificate-based method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации", EventCategories.AuthSettings)]
        CertificateAuthMethodAssigned = 210,
        /// <summary>
        /// Password method quartet, 211 to 214, the last one in the run.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка удаления метода аутентификации", EventCategories.AuthSettings)]
        PasswordAuthMethodDeleteFail = 211,

        /// <summary>
        /// Password method deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Удаление метода аутентификации", EventCategories.AuthSettings)]
        PasswordAuthMethodDeleted = 212,

        /// <summary>
        /// Password method assignment failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка назначения метода аутентификации", EventCategories.AuthSettings)]
        PasswordAuthMethodAssignationFail = 213,

        /// <summary>
        /// Password method assigned.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации", EventCategories.AuthSettings)]
        PasswordAuthMethodAssigned = 214,

        /// <summary>
        /// CloudCSP usage, with the Default category and group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Default)]
        [UiEventInfo("Использование CloudCSP", EventCategories.Default)]
        CloudCspUsed = 215,

        /// <summary>
        /// Change of instance configuration, with the Default category and group.
        /// GenericPSManagementConfig (580) is a separate code, reserved for configuration changes
        /// made through PowerShell.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Default)]
        [UiEventInfo("Изменение конфигурации экземпляра", EventCategories.Default)]
        InstanceConfigurationChanged = 216,

        /// <summary>
        /// Failure of secondary (second-factor) authentication, Error plus Authentication. Primary
        /// failures use code 63.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Ошибка при вторичной аутентификации пользователя", EventCategories.Authentication)]
        UserTfaFailed = 217,

        /// <summary>
        /// Second-factor confirmation of private key creation. It joins the SecondaryAuth codes 92
        /// to 104 despite its later value.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Подтверждение создания закрытого ключа", EventCategories.Confirmation)]
        SecondaryAuthGenKey = 218,

        /// <summary>
        /// Key generation through the CloudCSP access module. The mask holds PrivateKeyAccess
        /// without the Certificates flag, yet the display group is Certificates. The failure is
        /// code 220.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.PrivateKeyAccess)]
        [UiEventInfo("Создание закрытого ключа через модуль доступа CloudCSP", EventCategories.Certificates)]
        CryptGenKeySuccess = 219,

        /// <summary>
        /// Failure to generate a key through CloudCSP, Error plus PrivateKeyAccess.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.PrivateKeyAccess)]
        [UiEventInfo("Ошибка при создании закрытого ключа через модуль доступа CloudCSP", EventCategories.Certificates)]
        CryptGenKeyFail = 220,

        /// <summary>
        /// Generic method assignment, not tied to one method. Unlike the per-method quartets above,
        /// it carries an Info or Error severity flag.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Назначение метода аутентификации", EventCategories.AuthSettings)]
        AuthMethodAssigned = 223,

        /// <summary>
        /// Generic assignment failure, Error plus AuthSettings.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка при назначении метода аутентификации", EventCategories.AuthSettings)]
        AuthMethodAssignationFail = 224,

        /// <summary>
        /// Generic removal of an authentication method.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AuthSettings)] 
        [UiEventInfo("Удаление метода аутентификации", EventCategories.AuthSettings)]
        AuthMethodRemoved = 225,

        /// <summary>
        /// Generic removal failure.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка при удалении метода аутентификации", EventCategories.AuthSettings)]
        AuthMethodRemovalFail = 226,

        /// <summary>
        /// Codes 227 to 247 concern DSS Client mobile devices. Their mask holds only MyDss and they
        /// are shown under AuthSettings; each action is followed by its failure code.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Регистрация анонимного Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        AnonDeviceRegistered = 227,

        /// <summary>
        /// Failure to register an anonymous device.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Ошибка регистрация анонимного Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        AnonDeviceRegisteredFailed = 228,

        /// <summary>
        /// Request to create a KInit QR code for a device.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Запрос создания QR-кода KInit для Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        KInitRequested = 229,

        /// <summary>
        /// Device registration by KInit QR code. The failure is code 231.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Регистрация Мобильного устройства DSS Client по QR-коду KInit", EventCategories.AuthSettings)]
        RegisterByKInit = 230,

        /// <summary>
        /// Failure to register a device by KInit QR code.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Ошибка регистрации Мобильного устройства DSS Client по QR-коду KInit", EventCategories.AuthSettings)]
        RegisterByKInitFailed = 231,

        /// <summary>
        /// Device confirmation. The failure is code 233.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Подтверждение Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        DeviceConfirmed = 232,

        /// <summary>
        /// Failure to confirm a device.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Ошибка подтверждение Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        DeviceConfirmedFailed = 233,

        /// <summary>
        /// Assigning a device. The failure is code 235.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Назначение Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        AssignMyDssSdkDevice = 234,

        /// <summary>
        /// Failure to assign a device.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Ошибка назначения Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        AssignMyDssSdkDeviceFailed = 235,

        /// <summary>
        /// Deleting a KInit. The failure is code 237.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Удаления KInit для Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        DeleteKInit = 236,

        /// <summary>
        /// Failure to delete a KInit QR code.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Ошибка при удалении QR-кода KInit для Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        DeleteKInitFailed = 237,

        /// <summary>
        /// Confirming the account with the device. The failure is code 239.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Подтверждение учётной записи с Мобильным устройством DSS Client", EventCategories.AuthSettings)]
        DeviceVerified = 238,

        /// <summary>
        /// Failure to confirm the account with the device.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Ошибка Подтверждение учётной записи с Мобильным устройством DSS Client", EventCategories.AuthSettings)]
        DeviceVerifiedFailed = 239,

        /// <summary>
        /// Request to add a new device. It is followed by the approve pair (242, 243) and the
        /// reject pair (244, 245).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Запрос добавления нового Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        AddNewDeviceRequest = 240,

        /// <summary>
        /// Failure to add a new device.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Ошибка добавления нового Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        AddNewDeviceRequestFailed = 241,

        /// <summary>
        /// Request to approve a new device.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Запрос одобрения нового Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        ApproveNewDeviceRequest = 242,

        /// <summary>
        /// Failure to approve a new device.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Ошибка одобрения нового Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        ApproveNewDeviceRequestFailed = 243,

        /// <summary>
        /// Request to reject a new device.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Запрос отклонения нового Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        RejectNewDeviceRequest = 244,

        /// <summary>
        /// Failure to reject a new device.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Ошибка отклонения нового Мобильного устройства DSS Client", EventCategories.AuthSettings)]
        RejectNewDeviceRequestFailed = 245,

        /// <summary>
        /// Device confirmation by certificate. The failure is code 247.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Подтверждение Мобильного устройства DSS Client по сертификату", EventCategories.AuthSettings)]
        VerifyDeviceByCertificate = 246,

        /// <summary>
        /// Failure to confirm a device by certificate.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Ошибка подтверждение Мобильного устройства DSS Client по сертификату",
            EventCategories.AuthSettings)]
        VerifyDeviceByCertificateFailed = 247,

        /// <summary>
        /// Codes 248 to 267 record the creation of an operation as created and create-failed pairs.
        /// Each pair carries the Operations flag plus a Documents or Certificates area and is shown
        /// in the DocumentsV2 or CertificatesV2 group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Documents | AuditCategoryEnum.Operations)]
        [UiEventInfo("Создание операции подписи документа", EventCategories.DocumentsV2)]
        SignDocumentOperationCreated = 248,

        /// <summary>
        /// Failure to create a document-signing operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Documents | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка создания операции подписи документа", EventCategories.DocumentsV2)]
        SignDocumentOperationCreateFailed = 249,

        /// <summary>
        /// Creation of a certificate-issuing operation, in CertificatesV2.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Создание операции создания сертификата", EventCategories.CertificatesV2)]
        CertificateRequestOperationCreated = 250,

        /// <summary>
        /// Failure to create a certificate-issuing operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка создания операции создания сертификата", EventCategories.CertificatesV2)]
        CertificateRequestOperationCreateFailed = 251,

        /// <summary>
        /// Creation of a document-decryption operation, in DocumentsV2.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Documents | AuditCategoryEnum.Operations)]
        [UiEventInfo("Создание операции расшифрования документа", EventCategories.DocumentsV2)]
        DecryptOperationCreated = 252,

        /// <summary>
        /// Failure to create a decryption operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Documents | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка создания операции расшифрования документа", EventCategories.DocumentsV2)]
        DecryptOperationCreateFailed = 253,

        /// <summary>
        /// Creation of an operation to change the PIN on a private key.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Создание операции смены ПИН-кода на ЗК", EventCategories.CertificatesV2)]
        ChangeCertificatePinOperationCreated = 254,

        /// <summary>
        /// Failure to create a PIN-change operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка создания операции смены ПИН-кода на ЗК", EventCategories.CertificatesV2)]
        ChangeCertificatePinOperationCreateFailed = 255,

        /// <summary>
        /// Creation of an operation to change certificate properties.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Создание операции изменения свойств сертификата", EventCategories.CertificatesV2)]
        ChangeCertificateStatusOperationCreated = 256,

        /// <summary>
        /// Failure to create a certificate-properties operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка создания операции изменения свойств сертификата", EventCategories.CertificatesV2)]
        ChangeCertificateStatusOperationCreateFailed = 257,

        /// <summary>
        /// This pair has the Operations flag but no Certificates flag. The matching executed pair
        /// (278, 279) does carry Certificates.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Operations)]
        [UiEventInfo("Создание операции доступа к ЗК сертификата", EventCategories.CertificatesV2)]
        PrivateKeyAccessOperationCreated = 258,

        /// <summary>
        /// Failure to create a private key access operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка создания операции доступа к ЗК сертификата", EventCategories.CertificatesV2)]
        PrivateKeyAccessOperationCreateFailed = 259,

        /// <summary>
        /// Creation of a certificate-deletion operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Создание операции удаления сертификата", EventCategories.CertificatesV2)]
        DeleteCertificateOperationCreated = 260,

        /// <summary>
        /// Failure to create a certificate-deletion operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка создания операции удаления сертификата", EventCategories.CertificatesV2)]
        DeleteCertificateOperationCreateFailed = 261,

        /// <summary>
        /// Creation of a revocation operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Создание операции отзыва сертификата", EventCategories.CertificatesV2)]
        RevokeCertificateOperationCreated = 262,

        /// <summary>
        /// Failure to create a revocation operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка создания операции отзыва сертификата", EventCategories.CertificatesV2)]
        RevokeCertificateOperationCreateFailed = 263,

        /// <summary>
        /// Creation of a suspension operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Создание операции приостановки действия сертификата", EventCategories.CertificatesV2)]
        HoldCertificateOperationCreated = 264,

        /// <summary>
        /// Failure to create a suspension operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка создания операции приостановки действия сертификата",
            EventCategories.CertificatesV2)]
        HoldCertificateOperationCreateFailed = 265,

        /// <summary>
        /// Creation of a resumption operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Создание операции возобновления действия сертификата", EventCategories.CertificatesV2)]
        UnHoldCertificateOperationCreated = 266,

        /// <summary>
        /// Failure to create a resumption operation.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка создания операции возобновления действия сертификата",
            EventCategories.CertificatesV2)]
        UnHoldCertificateOperationCreateFailed = 267,

        /// <summary>
        /// Codes 268 to 287 record execution in the same operation order as creation, 20 values
        /// later. For example, signing is created as 248 and executed as 268, and revocation is
        /// created as 262 and executed as 282.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Documents | AuditCategoryEnum.Operations)]
        [UiEventInfo("Выполнение операции подписи", EventCategories.DocumentsV2)]
        SignDocumentOperationExecuted = 268,

        /// <summary>
        /// Signing operation execution failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Documents | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка выполнения операции подписи", EventCategories.DocumentsV2)]
        SignDocumentOperationExecuteFailed = 269,

        /// <summary>
        /// Certificate-issuing operation executed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Выполнение операции создания сертификата", EventCategories.CertificatesV2)]
        CertificateRequestOperationExecuted = 270,

        /// <summary>
        /// Certificate-issuing operation execution failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка выполнения операции создания сертификата", EventCategories.CertificatesV2)]
        CertificateRequestOperationExecuteFailed = 271,

        /// <summary>
        /// Decryption operation executed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Documents | AuditCategoryEnum.Operations)]
        [UiEventInfo("Выполнение операции расшифрования", EventCategories.DocumentsV2)]
        DecryptOperationExecuted = 272,

        /// <summary>
        /// Decryption operation execution failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Documents | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка выполнения операции расшифрования", EventCategories.DocumentsV2)]
        DecryptOperationExecuteFailed = 273,

        /// <summary>
        /// PIN-change operation executed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Выполнение операции изменения ПИН-кода на ЗК", EventCategories.CertificatesV2)]
        ChangeCertificatePinOperationExecuted = 274,

        /// <summary>
        /// PIN-change operation execution failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка выполнения операции изменения ПИН-кода на ЗК", EventCategories.CertificatesV2)]
        ChangeCertificatePinOperationExecuteFailed = 275,

        /// <summary>
        /// Certificate-properties operation executed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Выполнение операции изменения свойств сертификата", EventCategories.CertificatesV2)]
        ChangeCertificateStatusOperationExecuted = 276,

        /// <summary>
        /// Certificate-properties operation execution failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка выполнения операции изменения свойств сертификата", EventCategories.CertificatesV2)]
        ChangeCertificateStatusOperationExecuteFailed = 277,

        /// <summary>
        /// Private key access operation executed, here with the Certificates flag.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Выполнение операции доступа к ЗК сертификата", EventCategories.CertificatesV2)]
        PrivateKeyAccessOperationExecuted = 278,

        /// <summary>
        /// Private key access operation execution failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка выполнения операции доступа к ЗК сертификата",
            EventCategories.CertificatesV2)]
        PrivateKeyAccessOperationExecuteFailed = 279,

        /// <summary>
        /// Deletion operation executed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Выполнение операции удаления сертификата", EventCategories.CertificatesV2)]
        DeleteCertificateOperationExecuted = 280,

        /// <summary>
        /// Deletion operation execution failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка выполнения операции удаления сертификата", EventCategories.CertificatesV2)]
        DeleteCertificateOperationExecuteFailed = 281,

        /// <summary>
        /// Revocation operation executed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Выполнение операции отзыва сертификата", EventCategories.CertificatesV2)]
        RevokeCertificateOperationExecuted = 282,

        /// <summary>
        /// Revocation operation execution failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка выполнения операции отзыва сертификата", EventCategories.CertificatesV2)]
        RevokeCertificateOperationExecuteFailed = 283,

        /// <summary>
        /// Suspension operation executed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Выполнение операции приостановления действия сертификата", EventCategories.CertificatesV2)]
        HoldCertificateOperationExecuted = 284,

        /// <summary>
        /// Suspension operation execution failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка выполнения операции приостановления действия сертификата",
            EventCategories.CertificatesV2)]
        HoldCertificateOperationExecuteFailed = 285,

        /// <summary>
        /// Resumption operation executed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Выполнение операции возобновления действия сертификата", EventCategories.CertificatesV2)]
        UnHoldCertificateOperationExecuted = 286,

        /// <summary>
        /// Resumption operation execution failed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates | AuditCategoryEnum.Operations)]
        [UiEventInfo("Ошибка выполнения операции возобновления действия сертификата",
            EventCategories.CertificatesV2)]
        UnHoldCertificateOperationExecuteFailed = 287,

        /// <summary>
        /// Change of the operation confirmation policy. Codes 288 to 290 are policy changes with
        /// AccountSettings in the mask and AuthSettings as the display group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Изменена политика подтверждения операций", EventCategories.AuthSettings)]
        OperationPolicyChanged = 288,

        /// <summary>
        /// Change of the operation access policy.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Изменена политика доступа к операциям", EventCategories.AuthSettings)]
        AccessPolicyChanged = 289,

        /// <summary>
        /// Change of the notification policy.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Изменена политика оповещения", EventCategories.AuthSettings)]
        NotificationPolicyChanged = 290,

        /// <summary>
        /// Email confirmed. This is the success counterpart of UserEmailConfirmationFail (79), and
        /// it uses the Confirmation area.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Email подтвержден", EventCategories.AuthSettings)]
        UserEmailConfirmation = 291,

        /// <summary>
        /// Account locked. Compare UserAccountStateChanged (61), which covers both directions.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AccountSettings)]
        [UiEventInfo("Учетная запись заблокирована", EventCategories.AuthSettings)]
        UserAccountLocked = 292,

        /// <summary>
        /// Authentication data removed, Info plus AuthSettings.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Данные аутентификации удалены", EventCategories.AuthSettings)]
        AuthDataRemoved = 293,

        /// <summary>
        /// Update of the myDSS 1.0 authentication key, with only the MyDss flag.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Обновление ключа аутентификации myDSS 1.0", EventCategories.AuthSettings)]
        MyDssKeyUpdates = 294,

        /// <summary>
        /// Check of the confirmation code from myDSS Client, shown in the Confirmation group. Code
        /// 296 is the failure.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Проверка кода подтверждения myDSS Client", EventCategories.Confirmation)]
        MyDssSdkVerifyHmac = 295,

        /// <summary>
        /// Failure of the myDSS Client confirmation-code check.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Ошибка проверка кода подтверждения myDSS Client", EventCategories.Confirmation)]
        MyDssSdkVerifyHmacFailed = 296,

        /// <summary>
        /// Codes 297 to 308 are document storage actions: Info or Error plus Documents, in the
        /// Documents group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Documents)]
        [UiEventInfo("Документ загружен", EventCategories.Documents)]
        DocumentUploaded = 297,

        /// <summary>
        /// Failure to upload a document.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Documents)]
        [UiEventInfo("Не удалось загрузить документ", EventCategories.Documents)]
        DocumentUploadFail = 298,

        /// <summary>
        /// Document information changed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Documents)]
        [UiEventInfo("Изменена информация о документе", EventCategories.Documents)]
        DocumentPatched = 299,

        /// <summary>
        /// Failure to change document information.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Documents)]
        [UiEventInfo("Не удалось изменить информацию о документе", EventCategories.Documents)]
        DocumentPatchFailed = 300,

        /// <summary>
        /// Document converted. Code 302 is the failure of the request to fetch the converted
        /// document, and 303 is the failure of the conversion itself.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Documents)]
        [UiEventInfo("Документ успешно сконвертирован", EventCategories.Documents)]
        DocumentConvertationRetreived = 301,

        /// <summary>
        /// Failure of the request for a converted document.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Documents)]
        [UiEventInfo("Не удалось выполнить запрос на получение сконвертированного документа",
            EventCategories.Documents)]
        DocumentConvertationRetreiveFail = 302,

        /// <summary>
        /// Failure to convert a document.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Documents)]
        [UiEventInfo("Не удалось сконвертировать документ", EventCategories.Documents)]
        DocumentConvertedFail = 303,

        /// <summary>
        /// The label speaks of a request to delete a document. There is no separate failure code.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Documents)]
        [UiEventInfo("Запрос на удаление документа", EventCategories.Documents)]
        DocumentDeleted = 304,

        /// <summary>
        /// Request to get a document's content. The failure is code 306.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Documents)]
        [UiEventInfo("Запрос на получение документа", EventCategories.Documents)]
        DocumentContentRetreived = 305,

        /// <summary>
        /// Failure to get a document's content.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Documents)]
        [UiEventInfo("Не удалось выполнить запрос на получение содержимого документа", EventCategories.Documents)]
        DocumentContentRetreivedFail = 306,

        /// <summary>
        /// Plugin loaded, with Error plus Documents in its mask.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Documents)]
        [UiEventInfo("Загружен плагин", EventCategories.Documents)]
        PluginLoadedMessage = 307,
        
        /// <summary>
        /// Request for the printable form of a document.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Documents)]
        [UiEventInfo("Запрос на получение печатной формы документа", EventCategories.Documents)]
        SnippetRetreivedSuccessMessage = 308,

        /// <summary>
        /// Activation of a subscription for the mobile app, with only the MyDss flag, shown under
        /// Authentication.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Подписка на использование мобильного приложение активирована", EventCategories.Authentication)]
        SubscriptionLicenseActivation = 309,

        /// <summary>
        /// Technical category and no UiEventInfo, so a label lookup finds nothing. The same holds
        /// for codes 311, 318 and 319.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Technical)]
        SubscriptionLicenseCounterActualization = 310,

        /// <summary>
        /// Technical, with no label.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Technical)]
        LicenseActivationByIncident = 311,

        /// <summary>
        /// Codes 312 to 315 are license activations and deactivations. Their mask holds only
        /// AuthSettings, and they are displayed under Authentication.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Активирована лицензия CloudCsp", EventCategories.Authentication)]
        CloudCspLicenseActivated = 312,

        /// <summary>
        /// CloudCsp license deactivated.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Деактивирована лицензия CloudCsp", EventCategories.Authentication)]
        CloudCspLicenseDeactivated = 313,

        /// <summary>
        /// SimAuth license activated.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Активирована лицензия SimAuth", EventCategories.Authentication)]
        SimAuthLicenseActivated = 314,

        /// <summary>
        /// SimAuth license deactivated.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Деактивирована лицензия SimAuth", EventCategories.Authentication)]
        SimAuthLicenseDeactivated = 315,

        /// <summary>
        /// Info plus Authentication in the mask, shown in the Verbose group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("", EventCategories.Verbose)]
        MyDssSdkVerifyHmacNoDocs = 316,

        /// <summary>
        /// Message carrying a user's new password, in the UserAccount group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Сообщение с новым паролем пользователя", EventCategories.UserAccount)]
        NewPasswordMessage = 317,

        /// <summary>
        /// Client license transition: Technical, with no label.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Technical)]
        ClientLicenseTransition = 318,

        /// <summary>
        /// Server license transition: Technical, with no label.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Technical)]
        ServerLicenseTransition = 319,

        /// <summary>
        /// Device blocked. Codes 320 to 322 manage DSS Client devices with only the MyDss flag.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Мобильное устройство DSS Client заблокировано", EventCategories.AuthSettings)]
        myDssDeviceLocked = 320,
        
        /// <summary>
        /// Device unblocked.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Мобильное устройство DSS Client разблокировано", EventCategories.AuthSettings)]
        myDssDeviceUnlocked = 321,
        
        /// <summary>
        /// Device deleted.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.MyDss)]
        [UiEventInfo("Мобильное устройство DSS Client удалено", EventCategories.AuthSettings)]
        myDssDeviceDelete = 322,

        /// <summary>
        /// Change of the local login. The failure is code 324.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Изменение локального логина", EventCategories.AuthSettings)]
        SetLocalLogin = 323,

        /// <summary>
        /// Failure to change the local login.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.AuthSettings)]
        [UiEventInfo("Ошибка изменения локального логина", EventCategories.AuthSettings)]
        SetLocalLoginFail = 324,

        /// <summary>
        /// Registration of a myDSS 1.0 device. It is Technical but, unlike codes 310 and 311, it
        /// has a label.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Technical)]
        [UiEventInfo("Регистрация устройства myDSS 1.0", EventCategories.AuthSettings)]
        MobileAuthDeviceRegistered = 325,

        /// <summary>
        /// An operator authenticated, recorded with the same mask as user authentication.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Оператор аутентифицирован", EventCategories.Authentication)]
        OperatorAuthenticationCompleted = 326,

        /// <summary>
        /// The label reports an auditor authenticated.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Аудитор аутентифицирован", EventCategories.Authentication)]
        OperatorAuditorCompleted = 327,

        /// <summary>
        /// Codes 328 to 342 split AuthenticationCompleted (130) by method. This one is
        /// identification only; the others cover certificate, password, external token, Oath, SIM
        /// applet, email OTP, the myDSS and AirKey apps, hardware tokens, desktop, SMS OTP and
        /// MT/MO messages.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь прошёл Идентификацию", EventCategories.Authentication)]
        AuthenticationCompletedNone = 328,

        /// <summary>
        /// Authenticated by certificate.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован по сертификату", EventCategories.Authentication)]
        AuthenticationCompletedX509Certificate = 329,

        /// <summary>
        /// Authenticated by password.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован по паролю", EventCategories.Authentication)]
        AuthenticationCompletedPassword = 330,

        /// <summary>
        /// Authenticated by an external JWT or SAML token.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован по токену (JWT/SAML)", EventCategories.Authentication)]
        AuthenticationCompletedExternal = 331,

        /// <summary>
        /// Authenticated by the Oath protocol.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован по протоколу Oath", EventCategories.Authentication)]
        AuthenticationCompletedOath = 332,

        /// <summary>
        /// Authenticated through the SIM-card applet.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован через апплет на SIM-карте", EventCategories.Authentication)]
        AuthenticationCompletedSimAuth = 333,

        /// <summary>
        /// Authenticated by OTP via email.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован OTP-via-Email", EventCategories.Authentication)]
        AuthenticationCompletedOtpViaEmail = 334,

        /// <summary>
        /// Authenticated with the myDSS mobile app.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован c помощью мобильного приложения myDSS", EventCategories.Authentication)]
        AuthenticationCompletedMobileAuth = 335,

        /// <summary>
        /// Authenticated with the AirKey mobile app.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован c помощью мобильного приложения AirKey", EventCategories.Authentication)]
        AuthenticationCompletedAirKeyAuth = 336,

        /// <summary>
        /// Authenticated with Rutoken.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован c помощью Rutoken", EventCategories.Authentication)]
        AuthenticationCompletedRutokenAuth = 337,

        /// <summary>
        /// Authenticated with JaCarta or eToken.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован c помощью JaCarta и eToken", EventCategories.Authentication)]
        AuthenticationCompletedJctokenAuth = 338,

        /// <summary>
        /// Authenticated through "myDSS for Desktop".
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован через \"myDSS for Desktop\"", EventCategories.Authentication)]
        AuthenticationCompletedMyDssDesk = 339,

        /// <summary>
        /// Authenticated with the mobile app; the label names no specific app.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован с помощью мобильного приложения", EventCategories.Authentication)]
        AuthenticationCompletedMyDss = 340,

        /// <summary>
        /// Authenticated by OTP via SMS.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован OTP-via-SMS", EventCategories.Authentication)]
        AuthenticationCompletedOtpViaSms = 341,

        /// <summary>
        /// Authenticated by an exchange of MT and MO messages.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Authentication)]
        [UiEventInfo("Пользователь аутентифицирован c помощью обмена MT/MO сообщениями", EventCategories.Authentication)]
        AuthenticationCompletedMtMo = 342,

        /// <summary>
        /// The client replaced an unsigned certificate request. It is Technical with a label in the
        /// AuthSettings group.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Technical)]
        [UiEventInfo("Клиент заменил неподписанный запрос на сертификат", EventCategories.AuthSettings)]
        UnsignedRequestSubstituted = 343,

        /// <summary>
        /// Failure of the client to replace an unsigned certificate request.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Technical)]
        [UiEventInfo("Ошибка замены клиентом неподписанного запроса на сертификат", EventCategories.AuthSettings)]
        UnsignedRequestSubstitutedFail = 344,

        /// <summary>
        /// Export of a certificate to PFX. The failure follows as code 347.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Экспорт сертификата в PFX", EventCategories.Certificates)]
        CertificateExportedToPfx = 346,

        /// <summary>
        /// Failure to export a certificate to PFX.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка экспорта сертификата в PFX", EventCategories.Certificates)]
        CertificateExportedToPfxFailed = 347,

        /// <summary>
        /// Registration of a push address, Technical with a label.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Technical)]
        [UiEventInfo("Регистрация Push-адреса", EventCategories.AuthSettings)]
        ExternalPushRegistration = 348,

        /// <summary>
        /// Codes 349 to 360 are declines, 361 to 372 cancellations, 374 to 385 expirations and 387
        /// to 398 confirmations. Each run lists twelve operations in the same order: login, sign,
        /// batch sign, decrypt, create request, change PIN, renew, revoke, hold, unhold, delete and
        /// private key access. Revoke is seventh, index 7, giving 349+7 = 356, 361+7 = 368, 374+7 =
        /// 381 and 387+7 = 394.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Входа отклонена", EventCategories.Confirmation)]
        IssueOperationDeclined = 349,

        /// <summary>
        /// Document signing declined.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Подписи документа отклонена", EventCategories.Confirmation)]
        SignDocumentOperationDeclined = 350,

        /// <summary>
        /// Batch document signing declined.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Пакетной подписи документа отклонена", EventCategories.Confirmation)]
        SignDocumentsOperationDeclined = 351,

        /// <summary>
        /// Document decryption declined.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Расшифрования документа отклонена", EventCategories.Confirmation)]
        DecryptDocumentOperationDeclined = 352,

        /// <summary>
        /// Request creation declined.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Создания запроса отклонена", EventCategories.Confirmation)]
        CreateRequestOperationDeclined = 353,

        /// <summary>
        /// PIN change declined.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Смены пин-кода отклонена", EventCategories.Confirmation)]
        ChangePinOperationDeclined = 354,

        /// <summary>
        /// Certificate renewal declined.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Обновления сертификата отклонена", EventCategories.Confirmation)]
        RenewCertificateOperationDeclined = 355,

        /// <summary>
        /// Certificate revocation declined.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Отзыва сертификата отклонена", EventCategories.Confirmation)]
        RevokeCertificateOperationDeclined = 356,

        /// <summary>
        /// Certificate suspension declined.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Приостановления сертификата отклонена", EventCategories.Confirmation)]
        HoldCertificateOperationDeclined = 357,

        /// <summary>
        /// Certificate resumption declined.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Возобноления сертификата отклонена", EventCategories.Confirmation)]
        UnholdCertificateOperationDeclined = 358,

        /// <summary>
        /// Certificate deletion declined.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Удаления сертификата отклонена", EventCategories.Confirmation)]
        DeleteCertificateOperationDeclined = 359,

        /// <summary>
        /// Private key access declined. This is the last decline; there is no generic decline in
        /// this run, and the generic one is code 131.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Доступа к закрытому ключу отклонена", EventCategories.Confirmation)]
        PrivateKeyAccessOperationDeclined = 360,

        /// <summary>
        /// The cancellation run starts at 361, so login cancelled is 361.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Входа отменена", EventCategories.Confirmation)]
        IssueOperationCancelled = 361,

        /// <summary>
        /// Document signing cancelled.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Подписи документа отменена", EventCategories.Confirmation)]
        SignDocumentOperationCancelled = 362,

        /// <summary>
        /// Batch document signing cancelled.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Пакетной подписи документа отменена", EventCategories.Confirmation)]
        SignDocumentsOperationCancelled = 363,

        /// <summary>
        /// Document decryption cancelled.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Расшифрования документа отменена", EventCategories.Confirmation)]
        DecryptDocumentOperationCancelled = 364,

        /// <summary>
        /// Request creation cancelled.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Создания запроса отменена", EventCategories.Confirmation)]
        CreateRequestOperationCancelled = 365,

        /// <summary>
        /// PIN change cancelled.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Смены пин-кода отменена", EventCategories.Confirmation)]
        ChangePinOperationCancelled = 366,

        /// <summary>
        /// Certificate renewal cancelled.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Обновления сертификата отменена", EventCategories.Confirmation)]
        RenewCertificateOperationCancelled = 367,

        /// <summary>
        /// Certificate revocation cancelled.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Отзыва сертификата отменена", EventCategories.Confirmation)]
        RevokeCertificateOperationCancelled = 368,

        /// <summary>
        /// Certificate suspension cancelled.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Приостановления сертификата отменена", EventCategories.Confirmation)]
        HoldCertificateOperationCancelled = 369,

        /// <summary>
        /// Certificate resumption cancelled.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Возобноления сертификата отменена", EventCategories.Confirmation)]
        UnholdCertificateOperationCancelled = 370,

        /// <summary>
        /// Certificate deletion cancelled.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Удаления сертификата отменена", EventCategories.Confirmation)]
        DeleteCertificateOperationCancelled = 371,

        /// <summary>
        /// Private key access cancelled.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Доступа к закрытому ключу отменена", EventCategories.Confirmation)]
        PrivateKeyAccessOperationCancelled = 372,

        /// <summary>
        /// A generic cancellation closes this run at 373. That is why the expiration run starts at
        /// 374 rather than 373.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция отменена", EventCategories.Confirmation)]
        OperationCancelled = 373,

        /// <summary>
        /// The expiration run starts at 374, so login expired is 374.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Входа истекла", EventCategories.Confirmation)]
        IssueOperationExpired = 374,

        /// <summary>
        /// Document signing expired.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Подписи документа истекла", EventCategories.Confirmation)]
        SignDocumentOperationExpired = 375,

        /// <summary>
        /// Batch document signing expired.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Пакетной подписи документа истекла", EventCategories.Confirmation)]
        SignDocumentsOperationExpired = 376,

        /// <summary>
        /// Document decryption expired.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Расшифрования документа истекла", EventCategories.Confirmation)]
        DecryptDocumentOperationExpired = 377,

        /// <summary>
        /// Request creation expired.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Создания запроса истекла", EventCategories.Confirmation)]
        CreateRequestOperationExpired = 378,

        /// <summary>
        /// PIN change expired.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Смены пин-кода истекла", EventCategories.Confirmation)]
        ChangePinOperationExpired = 379,

        /// <summary>
        /// Certificate renewal expired.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Обновления сертификата истекла", EventCategories.Confirmation)]
        RenewCertificateOperationExpired = 380,

        /// <summary>
        /// Certificate revocation expired.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Отзыва сертификата истекла", EventCategories.Confirmation)]
        RevokeCertificateOperationExpired = 381,

        /// <summary>
        /// Certificate suspension expired.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Приостановления сертификата истекла", EventCategories.Confirmation)]
        HoldCertificateOperationExpired = 382,

        /// <summary>
        /// Certificate resumption expired.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Возобноления сертификата истекла", EventCategories.Confirmation)]
        UnholdCertificateOperationExpired = 383,

        /// <summary>
        /// Certificate deletion expired.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Удаления сертификата истекла", EventCategories.Confirmation)]
        DeleteCertificateOperationExpired = 384,

        /// <summary>
        /// Private key access expired.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Доступа к закрытому ключу истекла", EventCategories.Confirmation)]
        PrivateKeyAccessOperationExpired = 385,

        /// <summary>
        /// A generic expiration at 386 closes this run, which moves the confirmation run to 387.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция истекла", EventCategories.Confirmation)]
        OperationExpired = 386,

        /// <summary>
        /// The confirmation run starts at 387 and has no generic entry at its end; the generic
        /// confirmation is code 129.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Входа подтверждена", EventCategories.Confirmation)]
        IssueOperationConfirmed = 387,

        /// <summary>
        /// Document signing confirmed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Подписи документа подтверждена", EventCategories.Confirmation)]
        SignDocumentOperationConfirmed = 388,

        /// <summary>
        /// Batch document signing confirmed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Пакетной подписи документа подтверждена", EventCategories.Confirmation)]
        SignDocumentsOperationConfirmed = 389,

        /// <summary>
        /// Document decryption confirmed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Расшифрования документа подтверждена", EventCategories.Confirmation)]
        DecryptDocumentOperationConfirmed = 390,

        /// <summary>
        /// Request creation confirmed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Создания запроса подтверждена", EventCategories.Confirmation)]
        CreateRequestOperationConfirmed = 391,

        /// <summary>
        /// PIN change confirmed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Смены пин-кода подтверждена", EventCategories.Confirmation)]
        ChangePinOperationConfirmed = 392,

        /// <summary>
        /// Certificate renewal confirmed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Обновления сертификата подтверждена", EventCategories.Confirmation)]
        RenewCertificateOperationConfirmed = 393,

        /// <summary>
        /// Certificate revocation confirmed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Отзыва сертификата подтверждена", EventCategories.Confirmation)]
        RevokeCertificateOperationConfirmed = 394,

        /// <summary>
        /// Certificate suspension confirmed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Приостановления сертификата подтверждена", EventCategories.Confirmation)]
        HoldCertificateOperationConfirmed = 395,

        /// <summary>
        /// Certificate resumption confirmed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Возобноления сертификата подтверждена", EventCategories.Confirmation)]
        UnholdCertificateOperationConfirmed = 396,

        /// <summary>
        /// Certificate deletion confirmed.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Удаления сертификата подтверждена", EventCategories.Confirmation)]
        DeleteCertificateOperationConfirmed = 397,

        /// <summary>
        /// Private key access confirmed, the last of the twelve.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Confirmation)]
        [UiEventInfo("Операция Доступа к закрытому ключу подтверждена", EventCategories.Confirmation)]
        PrivateKeyAccessOperationConfirmed = 398,
        /// <summary>
        /// Archiving of a user's key, Info plus Certificates. The failure follows as code 400.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ключ пользователя архивирован", EventCategories.Certificates)]
        CertificateKeyArchived = 399,

        /// <summary>
        /// Failure to archive a user's key.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка архивирования ключа пользователя", EventCategories.Certificates)]
        CertificateKeyArchiveFailed = 400,

        /// <summary>
        /// Export of an archived user key. The failure follows as code 402.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Архивированный ключ пользователя экспортирован", EventCategories.Certificates)]
        ArchivedCertificateKeyExport = 401,

        /// <summary>
        /// Failure to export an archived key.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка экспорта архивированного ключа пользователя", EventCategories.Certificates)]
        ArchivedCertificateKeyExportFail = 402,


        /// <summary>
        /// Installing a certificate from PFX, the import counterpart of CertificateExportedToPfx
        /// (346).
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Info | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Сертификат установлен из PFX", EventCategories.Certificates)]
        CertificateInstalledFromPfx = 403,

        /// <summary>
        /// Failure to install a certificate from PFX.
        /// </summary>
        [AuditCategory(AuditCategoryEnum.Error | AuditCategoryEnum.Certificates)]
        [UiEventInfo("Ошибка установки сертификата из PFX", EventCategories.Certificates)]
        CertificateInstalledFromPfxFail = 404,

        // События, которые были только в копии перечисления из NortaVio.DSS.Common.Notification (значения оттуда же).
        UniServerEnter = 59,
        /// <summary>
        /// Like UniServerEnter above it, the members from here to code 159 carry no attributes, so
        /// both lookups find nothing. Their values fill gaps in the list above: 59 and 60 fall
        /// between CertificateInstalled (58) and UserAccountStateChanged (61). Declaring them last
        /// does not change any integer.
        /// </summary>
        UniServerOtp = 60,
        /// <summary>
        /// SIM-auth failure reasons, 70 to 75, sit between SimAuthSuccess (69) and OtaNotification
        /// (76).
        /// </summary>
        SimAuthFailUserCanceledAuthentication = 70,
        SimAuthFailAppletNotActivated = 71,
        SimAuthFailByTimeOut = 72,
        SimAuthFailAppletIsLocked = 74,
        SimAuthFailUserCanceledActivation = 75,
        /// <summary>
        /// Codes 82 and 83 fill the gap between UserMobileAuthSecretKeyInfo (81) and
        /// AuthenticationSchemeChanged (84).
        /// </summary>
        MobileAuthTransactionConfirmation = 82,
        MobileAuthUserEnterConfirmation = 83,
        /// <summary>
        /// Codes 115 and 116 fill the gap between the ERA-GLONASS certificate codes (114) and the
        /// AirKey key info (117).
        /// </summary>
        AirKeyAuthUserEnterConfirmation = 115,
        AirKeyAuthTransactionConfirmation = 116,
        /// <summary>
        /// Enable and disable pairs at 123 to 126 fill the gap after SimAuthAppletActivated (122).
        /// </summary>
        SimAuthEnabled = 123,
        SimAuthDisabled = 124,
        MobileAuthEnabled = 125,
        MobileAuthDisabled = 126,
        /// <summary>
        /// Codes 127 and 128 complete the gap before OperationConfirmed (129).
        /// </summary>
        DocumentSignWithConfirmationSuccess = 127,
        DocumentSignWithConfirmationFail = 128,
        /// <summary>
        /// Codes 137 to 142 follow the SIM-auth callbacks (136) and end just before
        /// CertificateRevocationFail (143).
        /// </summary>
        CertificateCreatedWithConfirmation = 137,
        CertificateCreationWithConfirmationFail = 138,
        DocumentDecryptionWithConfirmation = 139,
        DocumentDecryptionWithConfirmationFail = 140,
        CertificateRenewWithConfirmation = 141,
        CertificateRenewWithConfirmationFail = 142,
        /// <summary>
        /// Each of these pairs sits right after the matching attributed failure code. For example,
        /// 144 and 145 follow CertificateRevocationFail (143), and 147 and 148 follow
        /// CertificateHoldFail (146).
        /// </summary>
        CertificateRevocationWithConfirmation = 144,
        CertificateRevocationWithConfirmationFail = 145,
        CertificateHoldWithConfirmation = 147,
        CertificateHoldWithConfirmationFail = 148,
        /// <summary>
        /// 150 and 151 follow CertificateUnholdFail (149).
        /// </summary>
        CertificateUnholdWithConfirmation = 150,
        CertificateUnholdWithConfirmationFail = 151,
        /// <summary>
        /// 153 and 154 follow CertificateDeleteFail (152).
        /// </summary>
        CertificateDeleteWithConfirmation = 153,
        CertificateDeleteWithConfirmationFail = 154,
        /// <summary>
        /// Codes 155 to 159 finish the gap up to TransactionTokenCreated (160).
        /// </summary>
        RequestCreatedWithConfirmation = 155,
        RequestCreatedWithConfirmationFail = 156,
        PinChangedWithConfirmation = 157,
        PinChangeWithConfirmationFail = 158,
        CertificateDeleteAllWithConfirmation = 159,

        /// <summary>
        /// Событие не определено (сообщение СМС-прокси до назначения типа из конфигурации).
        /// </summary>
        Notify_Unspecified = 405,

        /// <summary>
        /// Carries no attributes and continues the numbering after Notify_Unspecified (405).
        /// UserVerificationFailed (407) is its failure counterpart.
        /// </summary>
        UserVerificationPassed = 406,

        /// <summary>
        /// Failure counterpart of UserVerificationPassed (406), also without attributes.
        /// </summary>
        UserVerificationFailed = 407,

        /// <summary>
        /// Тип события не задан.
        /// </summary>
        None = 550,

        /// <summary>
        /// Изменение конфигурации командой PowerShell (запись аудита).
        /// </summary>
        GenericPSManagementConfig = 580,

        /// <summary>
        /// Тестовое сообщение модуля оповещения.
        /// </summary>
        TestNotifyMessage = 581,

        /// <summary>
        /// Код подтверждения.
        /// </summary>
        VerificationCode = 582,
    }
}
