using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    #region Типы
    /// <summary>
    /// WCF serializes enum members by name, so renaming a member breaks the contract.
    /// </summary>
    [DataContract]
    public enum PasswordType
    {
        [EnumMember]
        Symbolic = 0,
        [EnumMember]
        Phrase = 1,
    }

    [DataContract]
    public enum PasswordDisplayFormatEnum
    {
        [EnumMember]
        Email = 0,
        [EnumMember]
        Phone = 1,
        [EnumMember]
        Print = 2,
        [EnumMember]
        Screen = 3,
        [EnumMember]
        Frame = 4
    }

    /// <summary>
    /// Zero is the default for an unset field, so an uninitialized value reads as ClientAndServer.
    /// </summary>
    [DataContract]
    public enum PasswordSources
    {
        [EnumMember]
        ClientAndServer = 0,
        [EnumMember]
        ClientOnly = 1,
        [EnumMember]
        ServerOnly = 2
    }
    
    /// <summary>
    /// Values are single bits but the enum lacks [Flags]; a combination such as 0x03 has no named
    /// member.
    /// </summary>
    [DataContract]
    public enum DssNotifier
    {
        [EnumMember]
        SMS = 0x01,
        [EnumMember]
        Email = 0x02,
        [EnumMember]
        Push = 0x04
    }
    
    /// <summary>
    /// All equals Tokens|Contacts (0x01|0x02 = 0x03), and Any is zero, so HasFlag(Any) is always
    /// true.
    /// </summary>
    [Flags]
    public enum PushAddressDataSources
    {
        Any = 0x00,
        Tokens = 0x01,
        Contacts = 0x02,
        All = 0x03
    }
    #endregion

    #region MyDSS
    /// <summary>
    /// No zero member, so a default-initialized value matches no OS type.
    /// </summary>
    public enum MyDssDeviceOsTypes
    {
        iOS = 1,
        Android = 2,
        Huawei = 3
    }

    public enum MyDssKeyCreationType
    {
        /// <summary>
        /// Zero is the default, so an unset creation type reads as Anonymous.
        /// </summary>
        Anonymous = 0,
        Initialization = 1,
        Request = 2
    }

    /// <summary>
    /// States are bits and can combine, for example Installed|Active = 0x0A; there is no zero
    /// state.
    /// </summary>
    [Flags]
    public enum MyDssKeyState
    {
        Created = 0x01,
        Installed = 0x02,
        NotVerified = 0x04,
        Active = 0x08,
        Expired = 0x10,
        Inactive = 0x20,
        ApproveRequired = 0x40,
        Rejected = 0x80,
        Blocked = 0x100
    }

    namespace MyDssSDK
    {
        /// <summary>
        /// Параметры аутентификации и информации о ключе в dss
        /// </summary>
        public enum MyDssTokenParameters
        {
            /// <summary>
            /// Numeric values act as parameter keys; the comment beside each member gives the
            /// expected value type.
            /// </summary>
            Msisdn = 0,                       // STRING   | Msisdn             - Номер телефона.
            Email = 1,                       // STRING   | Email              - Email.
            DeviceFingerprint = 2,      // STRING   | DeviceFingerprint  - Идентификационный код устройства.
            DeviceName = 3,              // STRING   | DeviceName         - Имя устройства.
            PushAddress = 4,                    // STRING   | DeviceAddress      - Адрес push-уведомлений для устройства.
            OsType = 5,                       // STRING   | OsType             - Тип ОС устройства.
            OsVersion = 6,                   // STRING   | OsVersion          - Версия ОС устройства.
            DeviceModel = 7,             // STRING   | DeviceModel        - Модель устройства.
            Locale = 8,                       // STRING   | Locale             - Локаль устройства.
            TimeZoneUTCOffset = 9,        // STRING   | TimeZoneUTCOffset  - Смещение устройства от UTC.
            AppVersion = 10,             // STRING   | AppVersion         - Версия приложения.
            IMEI = 11,                   // STRING   | IMEI               - IMEI устройства.
            DeviceFingerprintRequired = 12, //BOOL     | DeviceFingerprintRequired - Требуется ли проверка fingerprint устройства.
            ProfileId = 13,              // Int32    | ProfileId          - Настроечный профиль.
            CreationType = 14,            // Int32    | CreationType       - Тип создаваемого ключа.
            TempUserName = 15,                  // String   | TempUserName       - Временный пользователь.
            Alias = 16,                  // String   | Alias              - Alias устройства.
            SystemId = 17,                       // String   | SystemId           - Признак системного токена.
            SecurityToken = 18,                  // String   | SecurityToken      - Security token.
            ExtPushClientId = 19,                // String   | ExtPushClientId    - Push client Id стороннего push провайдера.

            ExtPushDeviceId = 20              // String   | ExtPushDeviceId    - Push device Id стороннего push провайдера.
        }

        /// <summary>
        /// Параметр динамического токена инициализации
        /// </summary>
        public enum MyDssTokenDynamicParameters
        {
            /// <summary>
            /// Keys for the dynamic initialization token; the comments state the expected value
            /// types.
            /// </summary>
            KInitKid = 0,                   // STRING   | KInitKid - Уникальный номер К-инит ключа
            ActivationCode = 1,                // INTEGER  | ActivationCode - Код активации К-инит ключа
            NotBefore = 2,                  // DATETIME | NotBefore - начало периода действия.
            NotAfter = 3,                   // DATETIME | NotAfter - конец периода действия.
            VerificationNonce = 4,          // STRING   | верификационный код
            VerificationNonceRequired = 5,  // BOOL     | требовать ввода верификационного кода
            ReverificationRequired = 6,     // BOOL     | требовать реверификации
        }
    }
    #endregion
}
