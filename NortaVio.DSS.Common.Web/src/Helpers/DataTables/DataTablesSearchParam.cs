namespace NortaVio.DSS.Common.Web.Helpers.DataTables
{
    /// <summary>
    /// Поисковые параметры DataTables.
    /// </summary>
    public class DataTablesSearchParam
    {
        /// <summary>
        /// Значение поля поиска по таблице.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Приведено ли значение поиска к регулярному выражению.
        /// </summary>
        public bool Regex { get; set; }
    }
}
