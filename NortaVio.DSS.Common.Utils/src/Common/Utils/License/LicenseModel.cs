using System.Collections.Generic;
using System.Linq;

namespace NortaVio.DSS.Common.Utils.License
{
    /// <summary>
    /// Модель представления данных о лицензии.
    /// </summary>
    public class LicenseModel
    {
        /// <summary>
        /// Тип продукта.
        /// </summary>
        public ProductType ProductType { get; set; }

        /// <summary>
        /// Тип лицензии (Trial/Sale).
        /// </summary>
        public string LicenseType { get; set; }

        /// <summary>
        /// Серийный номер.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Наименование компании.
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Статус лицензии (Действительная/Недействительная).
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Дата истечения срока действия.
        /// </summary>
        public string ExpirationDate { get; set; }

        /// <summary>
        /// Максимальное количество использований.
        /// </summary>
        public string MaxUsersNumber { get; set; }

        /// <summary>
        /// Версия продукта.
        /// </summary>
        public string ProductVersion { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // The serial number alone, suitable for short list display.
            return SerialNumber;
        }

        /// <summary>
        /// Выводит информацию о модели в виде массива строк (к примеру для вывода в таблицу).
        /// </summary>
        public virtual Dictionary<string, string> ToDictionary()
        {
            // Key order here is the display order of the table rows.
            return new Dictionary<string, string>
            {
                {"Тип продукта", ProductType.ToString()},
                {"Версия продукта", ProductVersion},
                {"Тип лицензии", LicenseType.ToString()},
                {"Серийный номер", SerialNumber},
                {"Наименование организации", CompanyName},
                {"Состояние", State},
                {"Дата окончания", ExpirationDate},
                {"Всего использований", MaxUsersNumber}
            };
        }

        /// <summary>
        /// Выводит информацию о модели в виде строки (к примеру для отладки в консоль).
        /// </summary>
        public string ToStringFull()
        {
            var dict = ToDictionary();
            // Pads every field name to the longest one so the colons line up in a column.
            int fieldNameMaxLength = dict.Keys.Max(name => name.Length);
            return string.Join("\n", dict.Select(kvp => kvp.Key.PadRight(fieldNameMaxLength) + " : " + kvp.Value));
        }
    }
}
