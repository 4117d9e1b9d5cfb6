using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace NortaVio.DSS.Common.Utils.Extensions
{
    /// <summary>
    /// Вспомогательный класс, предоставляющий методы для построения инструкций типа 'where col in (param1, param2...paramN)'.
    /// </summary>
    public static class SqlWhereInParamBuilder
    {
        /// <summary>
        /// Возвращает строку запроса с указанным условием.
        /// </summary>
        /// <typeparam name="T">Тип входных данных.</typeparam>
        /// <param name="partialClause">Условие, содержащее параметры. Например: select * from docs where doc_id in ({0}) </param>
        /// <param name="paramPrefix">Префикс для параметров.</param>
        /// <param name="parameters">Коллекция значений.</param>
        /// <returns>Строка запроса с указанным условием.</returns>
        public static string BuildWhereInClause<T>(string partialClause, string paramPrefix, IEnumerable<T> parameters)
        {
            // Names depend only on position, so three values with prefix "id" give
            // "@id0,@id1,@id2"; the values themselves never reach the SQL text.
            string[] parameterNames = parameters.Select((paramText, paramNumber) => "@" + paramPrefix + paramNumber).ToArray();
            string trimmedPartialClause = partialClause.Trim();
            string parameterList = string.Join(",", parameterNames);
            // The clause must contain exactly one "{0}" placeholder; an empty collection gives "in
            // ()", which is invalid SQL.
            string result = string.Format(trimmedPartialClause, parameterList);
            return result;
        }

        /// <summary>
        /// Добавить параметры к команде коллекции с префиксом.
        /// </summary>
        /// <typeparam name="T">Тип входных данных.</typeparam>
        /// <param name="cmd">Команда.</param>
        /// <param name="paramPrefix">Префикс для параметров.</param>
        /// <param name="parameters">Коллекция значений.</param>
        public static void AddParamsToCommand<T>(this SqlCommand cmd, string paramPrefix, IEnumerable<T> parameters)
        {
            // Every value is sent as a string via ToString(), so the server converts it to the
            // column type.
            var paramValues = parameters.Select((paramText) => paramText.ToString()).ToArray();
            // Must use the same prefix and numbering as BuildWhereInClause so the names match the
            // placeholders in the query text.
            var parameterNames = paramValues.Select((paramText, paramNumber) => "@" + paramPrefix + paramNumber).ToArray();
            for (int paramIndex = 0; paramIndex < parameterNames.Length; paramIndex++)
            {
                cmd.Parameters.AddWithValue(parameterNames[paramIndex], paramValues[paramIndex]);
            }
        }
    }
}
