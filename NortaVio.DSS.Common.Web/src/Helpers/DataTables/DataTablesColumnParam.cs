namespace NortaVio.DSS.Common.Web.Helpers.DataTables {
    /// <summary>
    /// Параметры DataTables по колонкам.
    /// </summary>
    public class DataTablesColumnParam {
        // ReSharper disable UnusedAutoPropertyAccessor.Global
        // ReSharper disable MemberCanBePrivate.Global
        /// <summary>
        /// Данные колонки.
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Имя колонки.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Определяет, может ли она использоваться для глобального и индивидуального поиска.
        /// </summary>
        public bool Searchable { get; set; }

        /// <summary>
        /// Определяет, можно ли выполнить сортировку по колонке.
        /// </summary>
        public bool Orderable { get; set; }

        /// <summary>
        /// Поисковые параметры DataTables.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public DataTablesSearchParam Search { get; set; }
    }
}
