namespace NortaVio.DSS.Common.Utils.RegistryManagers
{
    using System.Collections.Generic;
    using System.Data;

    using NortaVio.DSS.Common.Utils.Configuration;
    using NortaVio.DSS.Common.Utils.RegistryManagers.Exceptions;

    using Microsoft.Win32;

    using Properties;

    /// <summary>
    /// Реализует работу с глобальными конфигурационными данными.
    /// </summary>
    public class PlainRegistryManager : DssRegistryManager
    {
        /// <summary>
        /// Параметр реестра, хранящий конфигурацию сервиса.
        /// </summary>
        protected static readonly string ConfigurationKey = "Configuration";

        /// <summary>
        /// Сопутствующий параметр реестра, хранящий версию конфигурации.
        /// </summary>
        protected static readonly string VersionKey = "ConfigurationVersion";

        /// <summary>
        /// Сопутствующий параметр реестра, хранящий дату конфигурации.
        /// </summary>
        protected static readonly string LastModifyDateKey = "ModifyDate";

        /// <summary>
        /// Gets or sets Представление конфигурации в виде строки.
        /// </summary>
        public string Configuration { get; set; }

        /// <summary>
        /// Gets or sets Версия конфигурации.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets Дата последней модификации.
        /// </summary>
        public string LastModifyDate { get; set; }

        /// <summary>
        /// Gets or sets Словарь конфигураций.
        /// </summary>
        public Dictionary<ServiceConfigurationType, InstanceConfiguration> ConfigurationDictionary { get; set; }

        /// <summary>
        /// Добавить отображаемое имя компонента и ключ реестра.
        /// </summary>
        /// <param name="identifier">Уникальный идентификатор экземпляра в формате "siteid/applicationName".</param>
        /// <param name="displayName">Отображаемое имя.</param>
        /// <param name="appType">Тип приложения.</param>
        /// <exception cref="Exceptions.RegistryManagerInvalidDataException">Возникает при некорректных аргументах или неуникальном отображаемом имени</exception>
        /// <exception cref="Exceptions.RegistryManagerReadException">Возникает при ошибках чтения из реестра</exception>
        /// <exception cref="Exceptions.RegistryManagerWriteException">Возникает при ошибках записи в реестр</exception>
        public static void AddInstance(string identifier, string displayName, DssApplicationType appType)
        {
            // An empty string and null are rejected alike, so both the id and the display name
            // must have at least one character.
            if (string.IsNullOrEmpty(identifier) || string.IsNullOrEmpty(displayName))
            {
                throw new RegistryManagerInvalidDataException(Resources.ErrMsgCreateInstanceInvalidArgs);
            }

            // The base key must exist before the uniqueness check, because
            // OpenBaseConfigurationKey throws when it is missing.
            CreateBaseKey(appType);

            // Uniqueness is checked before the format of the id, so an ambiguous name is reported
            // even when the id is malformed.
            if (!IsUniqueDisplayName(displayName, appType))
            {
                throw new RegistryManagerInvalidDataException(
                    string.Format(Resources.ErrMsgInstanceAlreadyExists, displayName));
            }

            if (!IsMatch(identifier))
            {
                throw new RegistryManagerInvalidDataException(
                    string.Format(Resources.ErrMsgInvalidInstanceIdentifierFormat, identifier));
            }

            using (RegistryKey baseKey = OpenBaseConfigurationKey(appType, true))
            {
                int instancesCount;

                // Создаем ключ реестра с именем идентификатора экземпляра службы.
                using (RegistryKey idSubKey = baseKey.CreateSubKey(identifier))
                {
                    // Создаем подветку реестра с уникальным идентификатором. Пример: "Software\NortaVio\DSS\CADES\0/CADES".
                    // Увеличиваем количество подветок.
                    instancesCount = (int)baseKey.GetValue(InstanceCountKey) + 1;

                    // Устанавливаем отображаемое имя.
                    SetDefaultValues(idSubKey, displayName);
                }

                baseKey.SetValue(InstanceCountKey, instancesCount);

                // Если новая подветка реестра единственная, ей присваивается статус "По умолчанию".
                if (instancesCount == 1)
                {
                    // With a null name this writes the key's default value.
                    baseKey.SetValue(DefaultInstanceKey, identifier);
                }
            }

            // Всегда переназначается экземпляр по умолчанию для гарантии корректного использования при последующих чтениях конфигурации.
            SetDefaultInstance(identifier, appType);
        }

        /// <inheritdoc />
        public override void Validate(bool validateOnlyValues)
        {
            // With validateOnlyValues true, empty Configuration and LastModifyDate are allowed and
            // only the range of Version is checked; Save uses this mode.
            if (string.IsNullOrEmpty(Configuration) && !validateOnlyValues)
            {
                throw new RegistryManagerInvalidDataException(
                    Resources.ErrMsgRegMgrConfigurationNotSet);
            }

            // Negative versions are rejected because they are stored as a DWORD.
            if (Version < 0)
            {
                throw new RegistryManagerInvalidDataException(
                    string.Format(
                        Resources.ErrMsgRegMgrCfgVersionLessZero, 
                        Version));
            }

            if (string.IsNullOrEmpty(LastModifyDate) && !validateOnlyValues)
            {
                throw new RegistryManagerInvalidDataException(
                    string.Format(
                        Resources.ErrMsgRegMgrInvalidCfgLastModifyDate, 
                        LastModifyDate));
            }
        }

        /// <summary>
        /// Сохранить конфигурации из словаря во вложенные ключи реестра (по ключу на каждый тип конфигурации).
        /// Запись выполняется в <see cref="RegistryManagerBase.RegistryEntry"/>, открытый на запись.
        /// </summary>
        /// <exception cref="Exception">Возникает при ошибках записи в реестр</exception>
        protected override void SaveInternal()
        {
            foreach (ServiceConfigurationType cfgType in this.ConfigurationDictionary.Keys)
            {
                // Subkeys are named by the numeric enum value, for example "3"; InitInternal
                // parses these names back, so renaming the enum members has no effect but
                // renumbering them changes the mapping.
                string cfgTypeStr = ((int)cfgType).ToString();
                InstanceConfiguration current = this.ConfigurationDictionary[cfgType];
                // CreateSubKey opens or creates the subkey, so existing sections are overwritten;
                // subkeys of types missing from the dictionary are left in place.
                using (var currentEntry = RegistryEntry.CreateSubKey(cfgTypeStr))
                {
                    // A null CurrentData or LastModifiedDate makes RegistryKey.SetValue throw
                    // ArgumentNullException, which Save wraps as a write exception.
                    SetStringValue(currentEntry, ConfigurationKey, current.CurrentData);
                    SetIntValue(currentEntry, VersionKey, current.ConfigurationVersion);
                    SetStringValue(currentEntry, LastModifyDateKey, current.LastModifiedDate);
                }
            }
        }

        /// <summary>
        /// Для каждого вложенного ключа реестра с числовым именем типа конфигурации создаёт объект конфигурации.
        /// </summary>
        /// <exception cref="Exception">
        /// Возникает при ошибках чтения из реестра.
        /// </exception>
        protected override void InitInternal()
        {
            // The dictionary is rebuilt on every Init, so previously loaded sections are
            // discarded.
            this.ConfigurationDictionary = new Dictionary<ServiceConfigurationType, InstanceConfiguration>();
            foreach (string subkey in RegistryEntry.GetSubKeyNames())
            {
                using (RegistryKey cfgKey = RegistryEntry.OpenSubKey(subkey, false))
                {
                    int cfgTypeKey;
                    // Non-numeric subkey names are ignored. Any integer is cast to the enum even
                    // if no member has that value.
                    if (int.TryParse(subkey, out cfgTypeKey))
                    {
                        // Считывается конфигурация для текущего типа.
                        var cfgType = (ServiceConfigurationType)cfgTypeKey;
                        // A missing Configuration value reads as null and a missing version as 0.
                        string cfgData = GetStringValue(cfgKey, ConfigurationKey);
                        int cfgVersion = GetIntValue(cfgKey, VersionKey);
                        string cfgModifyDate = GetStringValue(cfgKey, LastModifyDateKey);
                        var cfg = new InstanceConfiguration(cfgData, cfgModifyDate, cfgVersion);

                        // Add throws on a duplicate key; two names parsing to the same number,
                        // such as "1" and "01", would cause that.
                        this.ConfigurationDictionary.Add(cfgType, cfg);
                    }
                }
            }
        }
    }
}
