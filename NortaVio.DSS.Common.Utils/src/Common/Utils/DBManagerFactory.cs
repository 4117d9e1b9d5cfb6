using System;
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Фабрика контекстов БД: для каждого типа контекста запоминает строку подключения и создаёт
    /// контекст через его конструктор со строкой подключения.
    /// </summary>
    public class DBManagerFactory
    {
        private readonly Dictionary<Type, string> connectionStrings = new Dictionary<Type, string>();

        /// <summary>Регистрирует тип контекста; при <paramref name="replace"/> заменяет прежнюю строку подключения.</summary>
        public void Register(Type dbManagerType, string connectionString, bool replace)
        {
            if (replace || !connectionStrings.ContainsKey(dbManagerType))
            {
                connectionStrings[dbManagerType] = connectionString;
            }
        }

        public T CreateDBManager<T>()
        {
            if (!connectionStrings.TryGetValue(typeof(T), out var connectionString))
            {
                throw new InvalidOperationException("Тип контекста БД не зарегистрирован: " + typeof(T).FullName);
            }

            return (T)Activator.CreateInstance(typeof(T), connectionString);
        }
    }
}
