namespace NortaVio.DSS.Common.Web.Helpers.DataTables
{
    /// <summary>
    /// Параметры сортировки DataTables.
    /// </summary>
    public class DataTablesOrderParam
    {
        /// <summary>
        /// Индекс колонки.
        /// </summary>
        public int Column { get; set; }

        /// <summary>
        /// Направление колонки: asc по возрастанию, desc по убыванию.
        /// </summary>
        public string Dir { get; set; }
    }
}
