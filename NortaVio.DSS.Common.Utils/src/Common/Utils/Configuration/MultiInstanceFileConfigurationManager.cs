namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Менеджер конфигурационного файла хранения настроек службы.
    /// Предполагается, что настройки являются глобальными.
    /// Для каждого сайта и приложения настройки независимые, можно хранить их по разным файлам (XML).
    /// </summary>
    /// <typeparam name="T">TypeParameter.</typeparam>
    public abstract class MultiInstanceFileConfigurationManager<T> : InstanceConfigurationManager<T> where T : IConfigurationObject, new()
    {
        /// <summary>
        /// Текущая версия хранилищ конфигурации.
        /// </summary>
        private const int ConfigurationVersion = 1;

        /// <summary>
        /// Created lazily through Provider; SiteId, ApplicationName, MakeDefault and RemoveInstance
        /// use this field directly and throw NullReferenceException if nothing has read Provider
        /// yet.
        /// </summary>
        MultiInstanceFileConfigurationProvider provider = null;

        /// <summary>
        /// Имя файла параметров конфигурации службы.
        /// </summary>
        public string FileName { get; protected set; }

        /// <summary>
        /// Поставщик конфигурационных данных.
        /// </summary>
        MultiInstanceFileConfigurationProvider Provider
        {
            get
            {
                // Created on first access with FileName, so FileName must be set before the first
                // read, which the constructor does.
                if (provider == null)
                {
                    // Создаем поставщика данных, не инициализируя его.
                    // Инициализация будет проводиться потом, когда мы подготовим все пути, параметры и прочее. 
                    provider = new MultiInstanceFileConfigurationProvider(this.FileName);
                }
                return provider;
            }
        }

        /// <summary>
        /// Имя для отображения в списках службы.
        /// </summary>
        public string DisplayName
        {
            get { return Provider.DisplayName; }

        }

        /// <summary>
        /// Идентификатор сайта, для которого осуществляется чтение конфигурации.
        /// </summary>
        public string SiteId
        {
            // Reads the field, not Provider, so this works only after Init or some other access
            // has created the provider.
            get { return provider.SiteId; }
            set { provider.SiteId = value; }
        }

        /// <summary>
        /// Имя приложения, для которого осуществляется чтение конфигурации.
        /// </summary>
        public string ApplicationName
        {
            get { return provider.ApplicationName; }
            set { provider.ApplicationName = value; }
        }


        /// <summary>
        /// Конструктор экземпляра менеджера для чтения параметров конфигурации из файла.
        /// </summary>
        /// <param name="fileName">Файл хранения параметров конфигурации ЦР.</param>
        /// <param name="validateValuesOnly">Признак, нужно ли выполнять проверку корректности параметров во время создания экземпляра класса.</param>
        protected MultiInstanceFileConfigurationManager(string fileName, bool validateValuesOnly = false) : base(validateValuesOnly)
        {
            FileName = fileName;
        }
        
        /// <summary>
        /// Инициализирует экземпляр менеджера конфигурации.
        /// </summary>
        /// <param name="siteId">Идентификатор сайта.</param>
        /// <param name="applicationName">Имя приложения.</param>
        public void Init(string siteId, string applicationName)
        {
            // The provider must be initialised with the site and application before
            // LoadConfiguration, which reads through it.
            Provider.Init(siteId, applicationName);
            LoadConfiguration();
        }

        /// <summary>
        /// Инициализирует экземпляр менеджера конфигурации.
        /// </summary>
        /// <param name="displayName">Отображаемое имя веб-сайта и приложения.</param>
        public void Init(string displayName)
        {
            // Same order as the other overload: initialise the provider first, then load.
            Provider.Init(displayName);
            LoadConfiguration();
        }

        /// <summary>
        /// Возвращает версию хранилища параметров конфигурации.
        /// </summary>
        protected override int CurrentVersion
        {
            // Version 1 is the only one; BuildUpdateDelegate ignores both versions and always
            // returns UpdateData.
            get { return ConfigurationVersion; }
        }

        /// <summary>
        /// Сделать настройки службы по-умолчанию, не удаляя их из хранилища.
        /// </summary>
        public void MakeDefault()
        {
            // Requires an existing provider; call after Init.
            provider.MakeDefault();
        }

        /// <summary>
        /// Удалить настройки для данного экземпляра веб-приложения.
        /// </summary>
        public void RemoveInstance()
        {
            // Requires an existing provider; call after Init.
            provider.DeleteInstance();
        }

        /// <summary>
        /// Возвращает поставщик параметров конфигурации.
        /// </summary>
        protected override IConfigurationProvider GetConfigurationProvider()
        {
            return Provider;
        }

        /// <summary>
        /// Подготовка вызова процедуры обновления хранилища параметров конфигурации.
        /// </summary>
        /// <param name="startVersion">Версия хранилища.</param>
        /// <param name="currVersion">Текущая версия хранилища.</param>
        /// <returns>Делегат, осуществляющий обновление конфигурации.</returns>
        protected override UpdateDataDelegate BuildUpdateDelegate(int startVersion, int currVersion)
        {
            // The same delegate serves every version pair, so any stored version is loaded the
            // same way.
            return this.UpdateData;
        }

        /// <summary>
        /// Обновить настройки конфигурации.
        /// </summary>
        protected void UpdateData()
        {
            // Если конфигурации нет, то используем его пустой вариант.
            if (Configuration.IsNew)
            {
                // A missing store gets a fresh T with defaults, so list properties start empty
                // rather than null.
                this.ConfigurationData = new T();
                this.ConfigurationData.SetDefaultValues();
            }
            else
            {
                // An existing store is deserialized as is; no defaults are applied on top.
                this.ConfigurationData = DeserializeData();
            }
        }
    }
}
