namespace NortaVio.DSS.Common.Utils.RegistryManagers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Security;
    using System.Text.RegularExpressions;
    using NortaVio.DSS.Common.Utils.RegistryManagers.Exceptions;

    using Microsoft.Win32;

    using Properties;

    /// <summary>
    /// Базовый класс для работы с реестром.
    /// Создает ветку Software/NortaVio/DSS, в которую записывает ветки типов приложений
    /// Software/NortaVio/DSS/[тип приложения]/
    /// В ветках экземпляров хранится количество экземпляров службы (подветки реестра).
    /// Подветки реестра идентифицируются их именами (уникальными идентификаторами - конкатенация имени сайта и имени экземпляра).
    /// Подветки могут быть переименованы изменением отображаемого имени, задаваемом в параметре реестра DisplayName
    /// Ветки экземпляров содержат параметр реестра "InstanceCount" (DWORD) - количество подветок (экземпляров службы), 
    /// и параметр "" (default) - имя подветки экземпляра умолчанию.
    /// </summary>
    public abstract class DssRegistryManager : RegistryManagerBase
    {
        /// <summary>
        /// Регулярное выражение, описывающее типичный идентификатор экземпляра.
        /// Идентификатор представляет из себя строку в виде siteID/applicationName или номер/application name. 
        /// </summary>
        private const string IdentifierMatch = @"((0?)|([1-9]\d*))/\w+";

        /// <summary>
        /// Параметр реестра, хранящий отображаемое имя экземпляра.
        /// </summary>
        protected static readonly string DisplayNameKey = "DisplayName";

        /// <summary>
        /// Параметр реестра, хранящий имя экземпляра по-умолчанию 
        /// (параметр по умолчанию ветки типа приложения).
        /// </summary>
        protected static readonly string DefaultInstanceKey = null;

        /// <summary>
        /// Параметр реестра, хранящий количество экземпляров службы.
        /// </summary>
        protected static readonly string InstanceCountKey = "InstanceCount";

        /// <summary>
        /// Характеризует доступ к вложенным приложениям.
        /// Установка в true приводит к тому, что ApplicationName используется целиком, иначе - только базовый виртуальный каталог
        /// сайта.
        /// </summary>
        private bool loadNestedApplications;

        /// <summary>
        /// Initializes a new instance of the DssRegistryManager class.
        /// </summary>
        protected DssRegistryManager() 
        {
            // The list starts empty and is never filled in the shown code.
            this.Errors = new List<Exception>();
        }

        /// <summary>
        /// Gets or sets InstanceUniqueId from instance.
        /// </summary>
        public string InstanceUniqueId
        {
            get
            {
                // The format is always "{SiteId}/{ApplicationName}"; with SiteId "1" and
                // ApplicationName "CADES" the id is "1/CADES", and this string doubles as the
                // instance subkey name under the application-type key.
                return string.Format(@"{0}/{1}", this.SiteId, this.ApplicationName);
            }
            protected set
            {
                // IsMatch is an unanchored search, so any string that merely contains a digit run,
                // a slash and a word character passes; a null value also fails here rather than in
                // Split, because IsMatch turns the exception into false.
                if (!IsMatch(value))
                {
                    throw new RegistryManagerInvalidDataException(string.Format("Неверный формат идентификатора экземпляра: {0}", value));
                }

                // Only the first slash separates the parts: "1/a/b" gives SiteId "1" and
                // ApplicationName "a/b", so the getter returns the value that was set.
                string[] identifierParts = value.Split(new[] { '/' }, 2);
                this.SiteId = identifierParts[0];
                this.ApplicationName = identifierParts[1];
            }
        }

        /// <summary>
        /// Gets or sets SiteId from instance.
        /// </summary>
        public string SiteId { get; protected set; }

        /// <summary>
        /// Gets or sets ApplicationName from instance.
        /// </summary>
        public string ApplicationName { get; protected set; }

        /// <summary>
        /// Gets or sets DisplayName from instance.
        /// </summary>
        public string DisplayName { get; protected set; }

        /// <summary>
        /// Gets or sets Errors from instance.
        /// </summary>
        public List<Exception> Errors { get; protected set; }

        /// <summary>
        /// Gets or sets type of application.
        /// </summary>
        public virtual DssApplicationType ApplicationType { get; set; }

        /// <summary>
        /// Gets Путь в реестре до записи, хранящей конфигурацию требуемого приложения.
        /// </summary>
        protected override string ConfigurationPath
        {
            get
            {
                // RegistryEntryPath ends with a backslash, so the result looks like
                // "...\DSS\CADES\1/CADES"; the slash inside the id is part of the subkey name and
                // not a path separator, since the registry splits paths only on backslashes.
                return string.Format(@"{0}{1}\{2}", RegistryEntryPath, ApplicationType, InstanceUniqueId);
            }
        }
        #region   "Статические методы"

        /// <summary>
        /// Получить количество экземпляров службы.
        /// </summary>
        /// <param name="appType">Тип приложения.</param>
        /// <returns>Значение параметра InstanceCount.</returns>
        /// <exception cref="Exceptions.RegistryManagerReadException">Возникает при ошибках чтения из реестра.</exception>
        public static int GetInstanceCount(DssApplicationType appType)
        {
            // OpenBaseConfigurationKey throws when the key is missing rather than returning null,
            // so a missing application-type key surfaces as RegistryManagerReadException here.
            using (RegistryKey baseKey = OpenBaseConfigurationKey(appType))
            {
                if (baseKey == null)
                {
                    return 0;
                }

                // The unboxing cast requires a DWORD value; a missing InstanceCount yields null
                // and throws NullReferenceException, and a value of another kind throws
                // InvalidCastException.
                return (int)baseKey.GetValue(InstanceCountKey);
            }
        }

        /// <summary>
        /// Открыть конфигурацию.
        /// </summary>
        /// <returns> Ключ реестра машины. </returns>
        /// <exception cref="RegistryManagerReadException">Возникает при ошибках чтения из реестра.</exception>
        public static RegistryKey OpenBaseConfigurationKey(DssApplicationType appType, bool writable = false)
        {
            // The 32-bit view is forced so 32-bit and 64-bit processes read the same location;
            // this root key is not disposed here.
            RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            string path = string.Format(@"{0}{1}", RegistryEntryPath, appType);
            // The caller owns the returned key and must dispose it; pass writable = true before
            // any SetValue or DeleteSubKeyTree on it.
            RegistryKey confEntry = baseKey.OpenSubKey(path, writable);

            if (confEntry == null)
            {
                throw new RegistryManagerReadException(string.Format(@"Ключ реестра не существует: Путь: {0}", path));
            }

            return confEntry;
        }

        /// <summary>
        /// Задать имя экземпляра службы по умолчанию.
        /// </summary>
        /// <param name="uniqueId">Идентификатор экземпляра сервиса.</param>
        /// <param name="appType">Тип экземпляра.</param>
        /// <exception cref="Exceptions.RegistryManagerInvalidDataException">Возникает при попытке сохранить некорректный идентификатор экземпляра.</exception>
        public static void SetDefaultInstance(string uniqueId, DssApplicationType appType)
        {
            using (RegistryKey baseKey = OpenBaseConfigurationKey(appType, true))
            {
                // Recounting the subkeys that match the id pattern makes InstanceCount
                // self-correcting: whatever it held before, it is rewritten below from the real
                // subkeys.
                List<string> instanceIds = GetInstances(appType);
                // An empty id means "pick any": the first matching subkey in registry enumeration
                // order becomes the default; with no instances left there is nothing to pick, so
                // the call throws.
                if (string.IsNullOrEmpty(uniqueId))
                {
                    if (instanceIds.Count == 0)
                    {
                        throw new RegistryManagerInvalidDataException(
                            string.Format(Resources.ErrMsgSetDefInstanceEmptyID, appType));
                    }

                    baseKey.SetValue(string.Empty, instanceIds[0]);
                }
                else
                {
                    // A non-empty id is stored without checking that such a subkey exists or that
                    // it matches the id pattern.
                    baseKey.SetValue(string.Empty, uniqueId);
                }
                // Example: three subkeys matching the pattern give InstanceCount 3 as a DWORD,
                // regardless of the previous value.
                baseKey.SetValue(InstanceCountKey, instanceIds.Count, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Получить идентификатор экземпляра по умолчанию.
        /// </summary>
        /// <param name="appType">Тип экземпляра.</param>
        /// <returns>Идентификатор экземпляра по умолчанию или null, если он не задан.</returns>
        public static string GetDefaultInstance(DssApplicationType appType)
        {
            using (RegistryKey baseKey = OpenBaseConfigurationKey(appType))
            {
                // Default (unnamed) value of the application-type key; a missing value or one that
                // is not a string gives null.
                return baseKey.GetValue(string.Empty) as string;
            }
        }

        /// <summary>
        /// Получить перечень доступных экземпляров службы заданного типа.
        /// </summary>
        /// <param name="appType">Тип приложения.</param>
        /// <returns>Список идентификаторов экземпляров заданного типа.</returns>
        /// <exception cref="Exceptions.RegistryManagerReadException">Возникает при ошибках чтения из реестра.</exception>
        public static List<string> GetInstances(DssApplicationType appType)
        {
            var instances = new List<string>();
            using (RegistryKey baseKey = OpenBaseConfigurationKey(appType))
            {
                // Subkeys whose names fail the id pattern, such as the numeric configuration
                // subkeys, are skipped.
                instances.AddRange(baseKey.GetSubKeyNames().Where(IsMatch));
            }
            return instances;
        }

        /// <summary>
        /// Удалить создаваемый экземпляр службы заданного типа.
        /// </summary>
        /// <param name="uniqueId">Идентификатор экземпляра <see cref="DssRegistryManager.InstanceUniqueId"/>.</param>
        /// <param name="appType">Тип приложения.</param>
        /// <exception cref="Exceptions.RegistryManagerWriteException">Возникает при ошибках записи в реестр</exception>
        public static void RemoveInstance(string uniqueId, DssApplicationType appType)
        {
            using (RegistryKey baseKey = OpenBaseConfigurationKey(appType, true))
            {
                try
                {
                    // DeleteSubKeyTree throws ArgumentException for a missing subkey; the catch
                    // below then skips the default reset and decrement as well, leaving the
                    // counter untouched.
                    baseKey.DeleteSubKeyTree(uniqueId);
                    // The default is cleared first so it never points at the deleted instance;
                    // SetDefaultInstance below chooses a new one.
                    baseKey.SetValue(string.Empty, string.Empty);
                    var instmaceCount = (int)baseKey.GetValue(InstanceCountKey);
                    // This decrement is only provisional, because SetDefaultInstance below
                    // rewrites the counter from the actual subkeys.
                    baseKey.SetValue(InstanceCountKey, instmaceCount - 1);
                }
                catch (ArgumentException)
                {
                    // Если ключ не найден.
                }

                try
                {
                    // An empty id makes SetDefaultInstance choose the first remaining instance and
                    // recount; when none remain it throws InvalidDataException, which is
                    // swallowed, leaving an empty default.
                    SetDefaultInstance(string.Empty, appType);
                }
                catch (RegistryManagerInvalidDataException)
                {
                    // Если нет ключей для перевода в Default.
                }
                catch (Exception e)
                {
                    throw new RegistryManagerWriteException("Не удалось задать экземпляр по умолчанию", e);
                }
            }
        }

        /// <summary>
        /// Получить отображаемые имена экземпляров службы.
        /// </summary>
        /// <param name="appType">Тип экземпляра службы.</param>
        /// <returns>Список отображаемых имён экземляров.</returns>
        public static List<string> GetInstancesDisplayName(DssApplicationType appType)
        {
            // The list can be longer than the instance count: each instance without a display name
            // contributes both an explanatory message and an empty string.
            var result = new List<string>();
            using (RegistryKey baseKey = OpenBaseConfigurationKey(appType))
            {
                foreach (string instance in baseKey.GetSubKeyNames().Where(IsMatch))
                {
                    using (RegistryKey instanceKey = baseKey.OpenSubKey(instance))
                    {
                        if (instanceKey == null)
                        {
                            throw new RegistryManagerReadException(
                                string.Format("Не удалось открыть ключ реестра {0}\\{1}", baseKey.Name, instance));
                        }

                        // The empty-string fallback makes a missing value and an empty value look
                        // the same.
                        var displayName = instanceKey.GetValue(DisplayNameKey, string.Empty) as string;
                        if (string.IsNullOrEmpty(displayName))
                        {
                            result.Add(
                                string.Format(
                                    "Для экземпляра [{0}] компонента [{1}] не задано отображаемое имя",
                                    instance,
                                    appType));
                        }
                        result.Add(displayName);
                    }
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Инициализация настроек конфигурации с помощью отображаемого имени.
        /// </summary>
        /// <param name="displayName">Отображаемое имя.</param>
        /// <exception cref="RegistryManagerInvalidDataException">Возникает при ошибках формата констант</exception>
        /// <exception cref="RegistryManagerReadException">Возникает при ошибках чтения реестра.</exception>
        public void Init(string displayName)
        {
            // Загрузка параметров по отображаемому имени для отображения в ручной проверке конфигурации.
            DisplayName = displayName;
            // An empty display name falls back to the default instance; otherwise the first
            // instance whose DisplayName matches case-insensitively is used.
            InstanceUniqueId = this.GetInstanceByName(displayName);

            // This Init reloads DisplayName from the registry, overwriting the value assigned
            // above with the stored one.
            Init();
        }

        /// <summary>
        /// Инициализация настроек конфигурации с помощью идентификатора экземпляра.
        /// </summary>
        /// <param name="siteId">Идентификатор сайта.</param>
        /// <param name="applicationName">Имя приложения.</param>
        /// <param name="loadNestedApps">Загрузка вложеннных приложений.</param>
        /// <exception cref="RegistryManagerInvalidDataException">Возникает при ошибках формата констант</exception>
        /// <exception cref="RegistryManagerReadException">Возникает при ошибках чтения реестра.</exception>
        public void Init(string siteId, string applicationName, bool loadNestedApps = false)
        {
            // Загрузка параметров по идентификатору экземпляра для инициализации  конфигурации службы.
            if (string.IsNullOrEmpty(applicationName))
            {
                // A null siteId is not checked; it concatenates as empty, giving "/app", which
                // still passes the id pattern.
                throw new RegistryManagerInvalidDataException("Не задано имя приложения.");
            }

            this.loadNestedApplications = loadNestedApps;
            string application = applicationName;
            if (!this.loadNestedApplications)
            {
                // The pattern keeps the first path segment after a slash: "/site/nested/app" gives
                // "site". A name with no leading slash fails to match and is used whole.
                var rx = new Regex(@"/(?<base>[ -.0-~а-яА-Я]+)(/[ -.0-~а-яА-Я]+)*");
                Match m = rx.Match(applicationName);

                if (m.Success)
                {
                    application = m.Groups["base"].Value;
                }
            }

            // The setter validates the combined id and throws InvalidDataException if it does not
            // fit the pattern.
            InstanceUniqueId = siteId + '/' + application;

            Init();
        }

        /// <summary>
        /// Создает основной ключ реестра для заданного типа приложения, если он ещё не создан,
        /// и задаёт в нём нулевое количество экземпляров.
        /// </summary>
        /// <param name="appType">Тип создаваемого приложения.</param>
        /// <exception cref="Exceptions.RegistryManagerReadException">Возникает при ошибках чтения из реестра.</exception>
        protected static void CreateBaseKey(DssApplicationType appType)
        {
            using (RegistryKey rootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                // Получение/создание основного пути конфигурации в реестре.
                string appEntryPath = string.Format(@"{0}{1}", RegistryEntryPath, appType);
                // The key opened when it already exists is never disposed in this method.
                RegistryKey appRegistryEntry = rootKey.OpenSubKey(appEntryPath, true);

                // Если ключ реестра не был создан.
                if (appRegistryEntry == null)
                {
                    // CreateSubKey already returns a writable key; the reopen is needed only
                    // because that returned key is discarded. InstanceCount starts at 0 only for a
                    // newly created key, and an existing key is left as is.
                    rootKey.CreateSubKey(appEntryPath);
                    using (appRegistryEntry = rootKey.OpenSubKey(appEntryPath, true))
                    {
                        // SetValue with an int and no kind writes a DWORD, which is what the (int)
                        // casts on read require.
                        appRegistryEntry.SetValue(InstanceCountKey, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Проверяет соответствие предоставленного идентификатора экземпляра требуемому формату.
        /// </summary>
        /// <param name="identifier">Идентификатор экземпляра.</param>
        /// <returns>true, если предоставленное имя соответствует требуемому формату;</returns>
        /// <returns>false, при ошибках формата.</returns>
        protected static bool IsMatch(string identifier)
        {
            try
            {
                // A new Regex is built on every call; the try turns a null identifier
                // (ArgumentNullException) into false.
                var rg = new Regex(IdentifierMatch);
                return rg.IsMatch(identifier);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Проверяет экземпляры с заданного типа на уникальность заданного отображаемого имени.
        /// </summary>
        /// <param name="displayName">Отображаемое имя.</param>
        /// <param name="appType">Тип приложения для проверки.</param> 
        /// <exception cref="Exceptions.RegistryManagerReadException">Возникает при ошибках чтения из реестра.</exception>
        /// <returns>true, при успешной проверке;</returns>
        /// <returns>false, при неоднозначном отображаемом имени;</returns>
        protected static bool IsUniqueDisplayName(string displayName, DssApplicationType appType)
        {
            // Получить все существующие экземпляры для заданного типа приложения.
            using (RegistryKey baseKey = OpenBaseConfigurationKey(appType))
            {
                // Поиск экземпляра для заданного имени.
                foreach (string identifier in baseKey.GetSubKeyNames())
                {
                    // Unlike the instance listings, every subkey is checked here, including ones
                    // whose names fail the id pattern.
                    using (RegistryKey identifierSubKey = baseKey.OpenSubKey(identifier))
                    {
                        if (identifierSubKey == null)
                        {
                            throw new RegistryManagerReadException(
                                string.Format("Не удалось открыть ключ реестра {0}\\{1}", baseKey.Name, identifier));
                        }

                        // Case-insensitive: "Main" and "main" count as the same name. An instance
                        // with no DisplayName yields null, which equals only a null argument.
                        if (string.Equals(identifierSubKey.GetValue(DisplayNameKey) as string, displayName, StringComparison.OrdinalIgnoreCase))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Устанавливает необходимые данные в ключ реестра.
        /// </summary>
        /// <param name="key">Ключ реестра.</param>
        /// <param name="displayName">Отображаемое имя экземпляра.</param>
        /// <exception cref="RegistryManagerInvalidDataException">Возникает, если ключ реестра не задан.</exception>
        protected static void SetDefaultValues(RegistryKey key, string displayName)
        {
            if (key == null)
            {
                throw new RegistryManagerInvalidDataException(Resources.ErrMsgSaveRegSettingsFailedRegistryKeyNotSet);
            }

            // The value is always stored as REG_SZ.
            key.SetValue(DisplayNameKey, displayName, RegistryValueKind.String);
        }

        /// <summary>
        /// Проверяет существование экземпляра с текущим идентификатором и загружает его отображаемое имя.
        /// Инициализирует значения параметров, общих для всех наследников.
        /// </summary>
        /// <exception cref="RegistryManagerInvalidDataException">Возникает при попытке чтения некорректной конфигурации.</exception>
        /// <exception cref="RegistryManagerReadException">Возникает при попытке чтения параметров из реестра.</exception>
        protected void Init()
        {
            try
            {
                
                // Проверка и  чтение значения "DisplayName".
                if (!this.CheckInstanceExistsAndInitBaseProps(this.InstanceUniqueId))
                {
                    // CheckInstanceExistsAndInitBaseProps returns false on any failure, so the
                    // original cause (missing key, access denied) is lost in this message.
                    throw new RegistryManagerReadException(
                        string.Format(
                            "Экземпляр с идентификатором {0} не существует, или не удалось прочитать общие настройки.",
                            this.InstanceUniqueId));
                }

                // Чтение параметров конфигурации.
                RegistryKey instanceEntry = RegistryEntry = OpenConfigurationKey(false);
                try
                {
                    InitInternal();
                }
                finally
                {
                    if (instanceEntry != null)
                    {
                        instanceEntry.Dispose();
                    }
                }
            }
            catch (RegistryManagerException)
            {
                // Registry-manager exceptions pass through unchanged; only other exceptions are
                // wrapped.
                throw;
            }
            catch (SecurityException e)
            {
                throw new RegistryManagerReadException("Недостаточно прав для чтения конфигурации", e);
            }
            catch (Exception e)
            {
                throw new RegistryManagerReadException("Ошибка инициализации.", e);
            }
        }

        /// <summary>
        /// Открыть конфигурацию службы в реестре.
        /// </summary>
        /// <param name="write">При true открывает конфигурацию в режиме записи.</param>
        /// <exception cref="RegistryManagerReadException">Возникает при ошибках чтения из реестра.</exception>
        /// <returns>Ключ реестра с параметрами службы</returns>
        protected override RegistryKey OpenConfigurationKey(bool write)
        {
            // Disposing the root key does not close the returned subkey, which is a separate
            // handle owned by the caller.
            using (RegistryKey rootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                RegistryKey confEntry = rootKey.OpenSubKey(ConfigurationPath, write);

                if (confEntry == null)
                {
                    throw new RegistryManagerReadException(
                        string.Format(@"Ключ реестра не существует {0}", ConfigurationPath));
                }

                return confEntry;
            }
        }

        /// <summary>
        /// Получить идентификатор экземпляра по умолчанию.
        /// </summary>
        /// <param name="appType">Тип экземпляра.</param>
        /// <returns>Идентификатор экземпляра по умолчанию.</returns>
        /// <exception cref="RegistryManagerReadException">Возникает при ошибках чтения реестра.</exception>
        private static string GetDefaultInstanceId(DssApplicationType appType)
        {
            using (RegistryKey baseKey = OpenBaseConfigurationKey(appType))
            {
                // A null name reads the key's default value, the same value GetDefaultInstance
                // reads with string.Empty.
                var instanceId = baseKey.GetValue(DefaultInstanceKey) as string;

                if (string.IsNullOrEmpty(instanceId))
                {
                    throw new RegistryManagerReadException("Не удалось прочитать конфигурацию экземпляра");
                }

                return instanceId;
            }
        }

        /// <summary>
        /// Получить идентификатор экземпляра и DisplayName по умолчанию.
        /// </summary>
        /// <returns>Идентификатор экземпляра по умолчанию.</returns>
        private string GetDefaultInstanceId()
        {
            if (ApplicationType == DssApplicationType.NOT_DEFINED)
            {
                throw new RegistryManagerInvalidDataException("Не задан тип экземпляра.");
            }

            using (RegistryKey baseKey = OpenBaseConfigurationKey(ApplicationType))
            {
                // Получить количество экземпляров службы.
                if ((int)baseKey.GetValue(InstanceCountKey, 0) <= 0)
                {
                    throw new RegistryManagerReadException("Экземпляр службы ещё не был создан.");
                }

                // Получить идентификатор экземпляра по умолчанию.
                var instanceId = baseKey.GetValue(DefaultInstanceKey) as string;

                if (string.IsNullOrEmpty(instanceId))
                {
                    throw new RegistryManagerReadException("Имя экземпляра по умолчанию не задано.");
                }

                try
                {
                    using (RegistryKey instance = baseKey.OpenSubKey(instanceId))
                    {
                        if (instance == null)
                        {
                            throw new RegistryManagerReadException(
                                string.Format(
                                    "Не удалось прочитать настройки экземпляра с идентификатором {0}",
                                    instanceId));
                        }

                        // This method also sets DisplayName as a side effect, so callers get the
                        // id and the name together.
                        DisplayName = instance.GetValue(DisplayNameKey, string.Empty) as string;
                    }
                }
                catch (SecurityException e)
                {
                    throw new RegistryManagerReadException("Недостаточно прав для чтения конфигурации", e);
                }
                catch (Exception e)
                {
                    // This also wraps the ReadException thrown just above for a missing subkey,
                    // burying it as the inner exception.
                    throw new RegistryManagerReadException("Ошибка инициализации.", e);
                }

                return instanceId; 
            }
        }

        /// <summary>
        /// Найти экземпляр по отображаемому имени.
        /// </summary>
        /// <param name="displayName">Отображаемое имя.</param> 
        /// <returns>Идентификатор экземпляра для заданного типа приложения.</returns>
        /// <exception cref="RegistryManagerInvalidDataException">Возникает при ошибках формата данных в реестре</exception>
        /// <exception cref="RegistryManagerReadException">Возникает при ошибках чтения реестра.</exception>
        private string GetInstanceByName(string displayName)
        {
            if (ApplicationType == DssApplicationType.NOT_DEFINED)
            {
                throw new RegistryManagerInvalidDataException("Не задан тип приложения.");
            }

            if (string.IsNullOrEmpty(displayName))
            {
                // This both selects the default instance and loads its DisplayName.
                return this.GetDefaultInstanceId();
            }

            // Получить все существующие экземпляры для заданного типа приложения.
            using (RegistryKey baseKey = OpenBaseConfigurationKey(ApplicationType))
            {
                // Поиск экземпляра для заданного имени.
                foreach (string identifier in baseKey.GetSubKeyNames().Where(IsMatch))
                {
                    using (RegistryKey identifierSubKey = baseKey.OpenSubKey(identifier))
                    {
                        if (identifierSubKey == null)
                        {
                            throw new RegistryManagerReadException(
                                string.Format("Не удалось открыть ключ реестра {0}", identifier));
                        }

                        if (string.Equals(identifierSubKey.GetValue(DisplayNameKey) as string, displayName, StringComparison.OrdinalIgnoreCase))
                        {
                            return identifier;
                        }
                    }
                }

                throw new RegistryManagerReadException(
                    string.Format("Не удалось найти экземпляр по имени. Отображаемое имя: {0}", displayName));
            }
        }

        /// <summary>
        /// Проверяет существование ветки реестра для предоставленного идентификатора.
        /// Загружает сопутствующие параметры в свойства объекта <see cref="DssRegistryManager"/>.
        /// </summary>
        /// <param name="uniqueIdentifier">Идентификатор.</param>
        /// <returns>true, при наличии экземпляра;</returns>
        /// <returns>false, при ошибках доступа к ветке реестра.</returns>
        /// <exception cref="Exceptions.RegistryManagerInvalidDataException">Возникает при попытке чтения параметров экземпляра.</exception>
        /// <exception cref="Exceptions.RegistryManagerReadException">Возникает при ошибках чтения из реестра.</exception>
        private bool CheckInstanceExistsAndInitBaseProps(string uniqueIdentifier)
        {
            if (this.ApplicationType == DssApplicationType.NOT_DEFINED)
            {
                throw new RegistryManagerInvalidDataException("Не задан тип приложения.");
            }

            if (string.IsNullOrEmpty(uniqueIdentifier))
            {
                throw new RegistryManagerInvalidDataException("Не задан уникальный идентификатор экземпляра.");
            }

            using (RegistryKey baseKey = OpenBaseConfigurationKey(this.ApplicationType))
            {
                try
                {
                    using (RegistryKey instance = baseKey.OpenSubKey(uniqueIdentifier))
                    {
                        if (instance == null)
                        {
                            throw new RegistryManagerReadException(
                                string.Format("Не удалось открыть ключ реестра {0}\\{1}", baseKey.Name, uniqueIdentifier));
                        }

                        // A failure to open the subkey, including the throw just above, is
                        // swallowed by the catch below and reported only as false.
                        DisplayName = instance.GetValue(DisplayNameKey, string.Empty) as string;
                    }
                }
                catch (Exception)
                {
                    // The original exception is discarded here; the caller reports only a generic
                    // read failure.
                    return false;
                }
            }

            return true;
        }
    }
}
