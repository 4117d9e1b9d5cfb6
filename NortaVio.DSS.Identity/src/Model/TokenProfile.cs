using System.Collections.Generic;

namespace NortaVio.DSS.Identity.Model
{

    /// <summary>
    /// Represents a TokenProfile
    /// </summary>
    public class TokenProfile
    {
        /// <summary>
        /// TokenProfile ID
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// Крипто провайдер
        /// </summary>
        public virtual string Vendor { get; set; }

        /// <summary>
        /// Идентификатор типа устройства ключа в рамках профиля Vendor.
        /// </summary>
        public virtual string Model { get; set; }

        /// <summary>
        /// Коллекция параметров профиля. Выбираются из множества допустимых значений.
        /// </summary>
        public virtual IDictionary<string, string> Parameters { get { return parameters; } }

        /// <summary>
        /// Внутренняя реализация коллекции параметров
        /// </summary>
        protected IDictionary<string, string> parameters = new Dictionary<string, string>();
    }
}
