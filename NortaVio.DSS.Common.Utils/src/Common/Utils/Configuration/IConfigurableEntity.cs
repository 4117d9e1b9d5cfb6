namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Сущность, хранящая свои настройки строкой (см. <see cref="EntityConfigurationProvider{TEntity}"/>).
    /// </summary>
    public interface IConfigurableEntity
    {
        string Settings { get; set; }
    }
}
