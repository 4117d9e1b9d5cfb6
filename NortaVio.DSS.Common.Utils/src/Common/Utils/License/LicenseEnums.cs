using System;

namespace NortaVio.DSS.Common.Utils.License
{
    /// <summary>
    /// Состояние лицензии (флаги). Имена, которыми разные продукты называют одно состояние, имеют одно значение.
    /// </summary>
    [Flags]
    public enum LicenseState
    {
        /// <summary>Лицензия не задана.</summary>
        Unknown = 0,
        /// <summary>Серийный номер не разобран.</summary>
        Broken = 1,
        NotRegistered = Broken,
        /// <summary>Контрольная сумма серийного номера не сошлась.</summary>
        NotVerified = 2,
        Invalid = NotVerified,
        /// <summary>Лицензия проверена.</summary>
        Verified = 4,
        Licensed = Verified,
        Valid = Verified,
        Enabled = Verified,
        /// <summary>Срок действия истёк.</summary>
        Expired = 8,
        /// <summary>Превышено число пользователей.</summary>
        Exceeded = 16,
        UserCountExceeded = Exceeded,
        /// <summary>Число пользователей близко к пределу.</summary>
        NearExceeded = 32,
        /// <summary>Действие лицензии остановлено.</summary>
        Stopped = 64,
        /// <summary>Лицензия замещена другой лицензией группы.</summary>
        Replaced = 128
    }

    /// <summary>
    /// Тип лицензии.
    /// </summary>
    public enum LicenseType
    {
        Standard = 0,
        AdditionalServer = 1,
        Enlargment = 2,
        TimeLimited,
        Subscription,
        Starter,
        /// <summary>Демонстрационная лицензия: так менеджер лицензий Identity называет пробную (Starter).</summary>
        Demo = Starter,
        Trial,
        TrialBySerial,
        Permanent,
        Debug,
        Simple,
        Standart,
        Add,
        OutOfLicense,
        Стандартная,
        Расширенная
    }

    /// <summary>
    /// Продукт, на который выдана лицензия (по коду в начале серийного номера).
    /// </summary>
    public enum ProductType
    {
        AdditionalServer,
        MainServer,
        IdentityService,
        VerificationService,
        LiteService,
        DssAdditional,
        Standard
    }
}
