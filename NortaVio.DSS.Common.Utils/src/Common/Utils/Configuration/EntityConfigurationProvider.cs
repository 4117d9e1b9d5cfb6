using System;
using System.Globalization;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Предоставляет доступ к настройкам <see cref="Entity"/> 
    /// </summary>
    /// <typeparam name="TEntity">Тип настраиваемой сущности</typeparam>
    public class EntityConfigurationProvider<TEntity> : IConfigurationProvider where TEntity : class, IConfigurableEntity
    {
        /// <summary>
        /// Сущность, которую необходимо сконфигурировать
        /// </summary>
        private readonly TEntity entity;

        /// <summary>
        /// Конструктор инициализирует новый объект для работы с настройками указанной сущности
        /// </summary>
        /// <param name="entity">Настраиваемая сущность</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="entity"/> не может быть null</exception>
        public EntityConfigurationProvider(TEntity entity)
        {
            this.entity = entity ?? throw new ArgumentNullException(nameof(entity));
        }

        /// <summary>
        /// Загружает конфигурацию
        /// </summary>
        /// <returns>Объект <see cref="InstanceConfiguration"/></returns>
        public InstanceConfiguration LoadConfiguration()
        {
            // Null or empty settings give a default configuration instead of being parsed.
            if (String.IsNullOrEmpty(entity.Settings))
            {
                return new InstanceConfiguration();
            }
            // The timestamp is the load time in invariant culture, not when the settings were
            // stored; the trailing 1 is passed on every load.
            return new InstanceConfiguration(entity.Settings, DateTime.Now.ToString(CultureInfo.InvariantCulture), 1);
        }

        /// <summary>
        /// Сохраняет конфигурацию
        /// </summary>
        /// <param name="configuration">Объект конфигурации</param>
        public void SaveConfiguration(InstanceConfiguration configuration)
        {
            // Overwrites the entity's settings with the configuration's current data; a null
            // configuration throws here.
            entity.Settings = configuration.CurrentData;
        }
    }
}
