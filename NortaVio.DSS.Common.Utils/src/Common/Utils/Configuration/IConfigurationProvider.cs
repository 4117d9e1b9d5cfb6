namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Поставщик хранилища конфигурации (файл, реестр, база данных, сущность).
    /// </summary>
    public interface IConfigurationProvider
    {
        /// <summary>
        /// Читает конфигурацию из хранилища; если её нет, возвращает новую (<see cref="InstanceConfiguration.IsNew"/>).
        /// </summary>
        InstanceConfiguration LoadConfiguration();

        /// <summary>
        /// Сохраняет конфигурацию в хранилище.
        /// </summary>
        void SaveConfiguration(InstanceConfiguration configuration);
    }
}
