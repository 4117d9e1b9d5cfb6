namespace NortaVio.DSS.Common.Cryptography.Enums
{
    /// <summary>
    /// Параметры (настройки) криптопровайдера. Хранятся в конфигурации провайдера и группы
    /// по имени члена.
    /// </summary>
    public enum NortaVioviderParam
    {
        /// <summary>Идентификатор провайдера (GUID).</summary>
        Identifier,
        /// <summary>Идентификатор группы провайдера (GUID).</summary>
        GroupIdentifier,
        /// <summary>Временный объект провайдера без контейнера и без идентификаторов.</summary>
        InMemoryNortaViovider,
        /// <summary>Имя контейнера мастер-ключа.</summary>
        MasterKeyName,
        /// <summary>Пин-код контейнера.</summary>
        Pin,
        /// <summary>Ключи провайдера экспортируемые (true/false).</summary>
        Exportable,
        /// <summary>Объект создаётся только с параметрами, без открытия мастер-ключа.</summary>
        SetParametersOnly,
        /// <summary>Мастер-ключ создаётся из переданного материала (копирование провайдера).</summary>
        CreateMasterKeyFromMaterial,
        /// <summary>Случайные данные для пароля транспортного ключа (Base64).</summary>
        TransportKeyRandom,
        /// <summary>Экспортированный BLOB закрытого ключа (Base64).</summary>
        PrivateKeyBlob,
        /// <summary>Начало срока действия мастер-ключа.</summary>
        MasterKeyLifeTimeBegin,
        /// <summary>Окончание срока действия мастер-ключа.</summary>
        MasterKeyLifeTimeEnd,
        /// <summary>Срок действия ключей пользователей.</summary>
        UserKeysLifeTime,
        /// <summary>Длительность второго этапа мастер-ключа.</summary>
        DurationOfMasterKeyStage2,
        /// <summary>Число месяцев продления периода использования закрытого ключа.</summary>
        PrivateKeyUsagePeriodProlongationMonths,
        /// <summary>Хост контейнеров провайдера.</summary>
        ProvContainerHost,
        /// <summary>Провайдер только для чтения.</summary>
        ReadOnlyProvider,
        /// <summary>Дружественное имя провайдера.</summary>
        FRIENDLY_NAME,
        /// <summary>Описание провайдера.</summary>
        DESCRIPTION,
        /// <summary>Порядок провайдера.</summary>
        ORDER,
        /// <summary>Имя ключевого контейнера.</summary>
        KEY_CONTAINER_NAME,
        /// <summary>Ключ экспортируемый.</summary>
        KEY_EXPORTABLE,
        /// <summary>Длина ключа.</summary>
        KEY_LENGTH,
        /// <summary>Алгоритм хэширования.</summary>
        HASH_ALGORITHM,
        /// <summary>Дата начала действия закрытого ключа.</summary>
        BEGIN_DATE,
        /// <summary>Дата окончания действия закрытого ключа.</summary>
        END_DATE,
        /// <summary>Срок действия ключей пользователей.</summary>
        USER_KEY_VALIDITY_DAYS
    }
}
