using System.Collections.Generic;

namespace NortaVio.DSS.Common.Web.Helpers.DataTables
{
    /// <summary>
    /// Результат DataTables.
    /// </summary>
    public class DataTablesResult
    {
        /// <summary>
        /// Инкремент постоянного значения для типа взаимодействия запрос-ответ.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public int Draw { get; set; }

        /// <summary>
        /// Общее количество корреспондентов.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public int RecordsTotal { get; set; }

        /// <summary>
        /// Количество корреспондентов, соответствующих условию поиска и начиная с ранее заданного индекса.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public int RecordsFiltered { get; set; }

        /// <summary>
        /// Конечный набор данных для возврата клиенту или данные для обработки.
        /// </summary>
        public IEnumerable<object> Data { get; set; }
    }
}
