using System.Collections.Generic;

namespace NortaVio.DSS.Identity.Managers
{
    /// <summary>
    /// Интерфейс кэшируемого менеджера.
    /// </summary>
    /// <typeparam name="T">Тип элемента кэша.</typeparam>
    public interface ICachableManager<out T>
        where T : class
    {
        /// <summary>
        /// Коллекция кэша менеджера.
        /// </summary>
        IEnumerable<T> Cache { get; }
    }
}
