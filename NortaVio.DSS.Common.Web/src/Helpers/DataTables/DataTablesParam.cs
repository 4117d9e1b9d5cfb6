using System.Collections.Generic;

namespace NortaVio.DSS.Common.Web.Helpers.DataTables
{
    /// <summary>
    /// Параметры DataTables.
    /// </summary>
    public class DataTablesParam
    {
        /// <summary>
        /// Инкремент постоянного значения для типа взаимодействия запрос-ответ.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public int Draw { get; set; }

        /// <summary>
        /// Начинать выборку корреспондентов с индекса.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public int Start { get; set; }

        /// <summary>
        /// Максимальное количество возвращаемых корреспондентов.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public int Length { get; set; }

        /// <summary>
        /// Поисковые параметры DataTables.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public DataTablesSearchParam Search { get; set; }

        /// <summary>
        /// Параметры сортировки DataTables.
        /// </summary>
        public List<DataTablesOrderParam> Order { get; set; }

        /// <summary>
        /// Параметры DataTables по колонкам.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        public List<DataTablesColumnParam> Columns { get; set; }
    }
}
