using Microsoft.AspNet.Identity;
using System.Collections.Generic;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Кеширование доступа к объекту
    /// </summary>
    /// <typeparam name="TEntity">Тип объекта, доступ к которому осуществляется</typeparam>
    public interface ICachableStore<TEntity> where TEntity : class
    {
        /// <summary>
        /// Кеш объекта
        /// </summary>
        IDictionary<string, TEntity> Cache { get; }

        /// <summary>
        /// Настройки кеширования
        /// </summary>
        CacheProperties CacheProperties { get; set; }

        /// <summary>
        /// Заполнить кеш начальными значениями
        /// </summary>
        void InitializeCache();

        /// <summary>
        /// Инвалидация кеша
        /// </summary>
        /// <param name="basedOnProperties">
        /// Очистить ли данные в кеше, ключи останутся
        /// </param>
        void InvalidateCache(bool basedOnProperties);
    }
}
