namespace NortaVio.DSS.Common.Utils
{
    using System;
    using System.Data.SqlClient;

    /// <summary>Выбрасывается, если сделана попытка считать из пустого датасета</summary>
    public class DataSetReaderEmptyException : Exception
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="DataSetReaderEmptyException" />.
        /// </summary>
        /// <param name="Inner">Внутреннее исключение.</param>
        public DataSetReaderEmptyException(Exception Inner) : base("Ошибка чтения: Dataset не содержит информации", Inner)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="DataSetReaderEmptyException" />.
        /// </summary>
        public DataSetReaderEmptyException()
            : base("Ошибка чтения: Dataset не содержит информации")
        {
        }
    }
}
