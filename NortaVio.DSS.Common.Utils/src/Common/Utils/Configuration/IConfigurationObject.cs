namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Документ конфигурации, хранимый менеджером <see cref="InstanceConfigurationManager{T}"/>.
    /// </summary>
    public interface IConfigurationObject
    {
        /// <summary>
        /// Проверяет корректность параметров; при ошибке выбрасывает исключение.
        /// </summary>
        /// <param name="validateExisting">Признак проверки значений существующей конфигурации.</param>
        void Validate(bool validateExisting);

        /// <summary>
        /// Устанавливает значения параметров по умолчанию.
        /// </summary>
        void SetDefaultValues();
    }
}
