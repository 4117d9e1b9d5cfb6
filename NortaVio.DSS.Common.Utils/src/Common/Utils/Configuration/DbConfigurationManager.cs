namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Менеджер конфигурации, хранящейся в параметрах базы данных.
    /// </summary>
    /// <typeparam name="T">Тип данных конфигурации (умеющий взаимодействовать со строками БД).</typeparam>
    public class DbConfigurationManager<T> : InstanceConfigurationManager<T> where T : IConfigurationObject, new()
    {
        /// <summary>
        /// Строка подключения к БД, где будут храниться настройки.
        /// </summary>
        private readonly string connectionString;

        /// <summary>
        /// Тип компонента, для которого осуществляется чтение параметров.
        /// </summary>
        private readonly ServiceConfigurationType serviceType;

        /// <summary>
        /// Конструктор экземпляра менеджера для чтения параметров конфигурации из базы данных.
        /// </summary>
        /// <param name="connectionString">Строка подключения к БД.</param>
        /// <param name="serviceType">Тип службы, для которой читаются параметры.</param>
        /// <param name="validate">Признак, нужно ли выполнять проверку корректности параметров во время создания экземпляра класса.</param>
        public DbConfigurationManager(string connectionString, ServiceConfigurationType serviceType, bool validate) : base(validate)
        {
            // Fails early here, because the provider is only created later by
            // GetConfigurationProvider.
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ConfigurationManagerException("Не задана строка подключения к базе данных.", "Ошибка чтения конфигурации. ");
            }
            this.serviceType = serviceType;
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Возвращает поставщик параметров Db конфигурации.
        /// </summary>
        protected override IConfigurationProvider GetConfigurationProvider()
        {
            // A new provider is created on every call, so each call gets its own provider object.
            return new DbConfigurationProvider(connectionString, serviceType);
        }
    }
}
