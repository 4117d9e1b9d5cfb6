using System.Collections.Generic;
using System.Web.Mvc;

namespace NortaVio.DSS.Common.Web.Helpers.DataTables
{
    /// <summary>
    /// Строит модель DataTables.
    /// </summary>
    public class DataTablesModelBinder : IModelBinder
    {
        /// <summary>
        /// Строит <see cref="DataTablesParam"/> из результата <see cref="IValueProvider"/>.
        /// </summary>
        /// <param name="controllerContext"><see cref="ControllerContext"/>.</param>
        /// <param name="bindingContext"><see cref="ModelBindingContext"/>.</param>
        /// <returns>Построенная модель DataTables.</returns>
        /// <inheritdoc />
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            // Only draw, length, start, search and order are read; Columns is never filled by this
            // binder and stays null.
            IValueProvider valueProvider = bindingContext.ValueProvider;
            // Missing numeric keys become 0, so a request without a length yields Length 0 rather
            // than an error.
            return new DataTablesParam
            {
                Draw = GetValue<int>(valueProvider, "draw"),
                Length = GetValue<int>(valueProvider, "length"),
                Start = GetValue<int>(valueProvider, "start"),
                Search = GetSearchValue(valueProvider, "search"),
                Order = GetOrderValues(valueProvider, "order")
            };
        }

        /// <summary>
        /// Возвращает значение из <see cref="IValueProvider"/>.
        /// </summary>
        /// <typeparam name="T">Тип значения.</typeparam>
        /// <param name="valueProvider"><see cref="IValueProvider"/>.</param>
        /// <param name="key">Ключ значения.</param>
        /// <returns>Значение.</returns>
        private static T GetValue<T>(IValueProvider valueProvider, string key)
        {
            ValueProviderResult value = valueProvider.GetValue(key);
            if (value != null)
            {
                // A value that does not convert to T throws here rather than falling back to the
                // default.
                return (T) value.ConvertTo(typeof (T));
            }
            return default(T);
        }

        /// <summary>
        /// Возвращает поисковые параметры DataTables из <see cref="IValueProvider"/>.
        /// </summary>
        /// <param name="valueProvider"><see cref="IValueProvider"/>.</param>
        /// <param name="key">Ключ поисковых параметров.</param>
        /// <returns>Поисковые параметры DataTables.</returns>
        private static DataTablesSearchParam GetSearchValue(IValueProvider valueProvider, string key)
        {
            ValueProviderResult search = valueProvider.GetValue($"{key}[value]");
            ValueProviderResult regex = valueProvider.GetValue($"{key}[regex]");
            string value = search == null ? null : (string) search.ConvertTo(typeof (string));
            // A missing regex flag counts as false; a present one must convert to bool or the
            // conversion throws.
            bool regexValue = regex != null && (bool) regex.ConvertTo(typeof (bool));
            return new DataTablesSearchParam {Value = value, Regex = regexValue};
        }

        /// <summary>
        /// Возвращает параметры сортировки из <see cref="IValueProvider"/>.
        /// </summary>
        /// <param name="valueProvider"><see cref="IValueProvider"/>.</param>
        /// <param name="key">Ключ параметра сортировки.</param>
        /// <returns>Параметры сортировки.</returns>
        private static List<DataTablesOrderParam> GetOrderValues(IValueProvider valueProvider, string key)
        {
            var list = new List<DataTablesOrderParam>();
            var index = 0;
            // Entries are read as order[0], order[1], and so on until the first index with no
            // column; a gap such as order[0] and order[2] drops everything from the gap onward.
            DataTablesOrderParam orderValue = GetOrderValue(valueProvider, key, index);
            while (orderValue != null)
            {
                list.Add(orderValue);
                index++;
                orderValue = GetOrderValue(valueProvider, key, index);
            }
            return list;
        }

        /// <summary>
        /// Возвращает параметр сортировки из <see cref="IValueProvider"/>.
        /// </summary>
        /// <param name="valueProvider"><see cref="IValueProvider"/>.</param>
        /// <param name="key">Ключ параметра сортировки.</param>
        /// <param name="index">Индекс параметра сортировки.</param>
        /// <returns>Параметр сортировки.</returns>
        private static DataTablesOrderParam GetOrderValue(IValueProvider valueProvider, string key, int index)
        {
            ValueProviderResult column = valueProvider.GetValue($"{key}[{index}][column]");
            if (column == null)
            {
                return null;
            }
            // This conversion throws when the column value is not an integer.
            var columnValue = (int) column.ConvertTo(typeof (int));
            ValueProviderResult dir = valueProvider.GetValue($"{key}[{index}][dir]");
            // A missing direction defaults to ascending; any value given is passed through
            // unchecked.
            string dirValue = dir == null ? "asc" : (string) dir.ConvertTo(typeof (string));
            return new DataTablesOrderParam {Column = columnValue, Dir = dirValue};
        }
    }
}
