namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Тип конфигурации службы. Число элемента служит ключом хранения (имя подключа реестра, значение в таблице БД).
    /// </summary>
    public enum ServiceConfigurationType
    {
    }
}
