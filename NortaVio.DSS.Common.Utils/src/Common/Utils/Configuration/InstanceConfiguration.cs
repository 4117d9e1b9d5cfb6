namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Сохранённая конфигурация экземпляра: сериализованные данные, их версия и дата изменения.
    /// </summary>
    public class InstanceConfiguration
    {
        /// <summary>
        /// Создаёт новую (ещё не сохранённую) конфигурацию.
        /// </summary>
        public InstanceConfiguration()
        {
            IsNew = true;
        }

        /// <summary>
        /// Создаёт конфигурацию, прочитанную из хранилища.
        /// </summary>
        public InstanceConfiguration(string data, string lastModifiedDate, int version)
        {
            CurrentData = data;
            LastModifiedDate = lastModifiedDate;
            ConfigurationVersion = version;
        }

        /// <summary>
        /// Сериализованные данные конфигурации (XML).
        /// </summary>
        public string CurrentData { get; set; }

        /// <summary>
        /// Версия хранилища конфигурации.
        /// </summary>
        public int ConfigurationVersion { get; set; }

        /// <summary>
        /// Дата последнего изменения.
        /// </summary>
        public string LastModifiedDate { get; set; }

        /// <summary>
        /// Признак того, что конфигурации в хранилище ещё нет.
        /// </summary>
        public bool IsNew { get; private set; }
    }
}
