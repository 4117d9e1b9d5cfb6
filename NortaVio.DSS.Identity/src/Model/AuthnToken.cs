using System.Collections.Generic;
using Newtonsoft.Json;

namespace NortaVio.DSS.Identity.Model
{

    /// <summary>
    /// Represents an AuthnToken
    /// </summary>
    public class AuthnToken
    {
        /// <summary>
        /// AuthnToken ID
        /// </summary>
        public virtual long Id { get; set; }

        /// <summary>
        /// Признак назначенного токена
        /// </summary>
        public virtual bool IsAssigned { get; set; }

        /// <summary>
        /// Серийный номер токена устанавливается в IDP или на устройстве ключа.
        /// </summary>
        public virtual string Serial { get; set; }

        /// <summary>
        /// Тип токена - черства, sms, email
        /// </summary>
        public virtual string TokenType { get; set; }

        /// <summary>
        /// Секретный ключ
        /// </summary>
        public virtual string Secret { get; set; }

        /// <summary>
        /// Используется конкретным типом токена. Содержит login пользователя использующего токен.
        /// </summary>
        public virtual IDictionary<string, string> UserLogins { get; set; }

        /// <summary>
        /// Используется конкретным типом токена. Содержит телефон пользователя использующего токен.
        /// </summary>
        public virtual string UserPhone { get; set; }

        /// <summary>
        /// Устанавливается со стороны IdP. Например основная ссылка, по которой можно получить HTTP OTP.
        /// </summary>
        public virtual IDictionary<string, string> Parameters { get { return parameters; } }

        /// <summary>
        /// Устанавливается со стороны IdP. Например основная ссылка, по которой можно получить HTTP OTP.
        /// Используется конкретным типом токена. Содержит пары "ключ/значение" присоединяемые к запросу.
        /// </summary>
        public virtual IDictionary<string, string> DynamicParameters { get { return dynamicParameters; } }

        /// <summary>
        /// Внутренняя коллекция параметров
        /// </summary>
        protected IDictionary<string, string> parameters = new Dictionary<string, string>();

        /// <summary>
        /// Внутренняя коллекция параметров
        /// </summary>
        protected IDictionary<string, string> dynamicParameters = new Dictionary<string, string>();

        /// <summary>
        /// Установка параметросв из JSON
        /// </summary>
        /// <param name="jsonParametes">JSON строка</param>
        public void SetParametes(string jsonParametes) {
            // Cleared before the null check, so passing null or an empty string leaves the
            // collection empty rather than keeping earlier values.
            parameters.Clear();
            if (string.IsNullOrEmpty(jsonParametes))
                return;
            // A JSON literal "null" deserializes to null and the loop below would then throw
            // NullReferenceException; non-string values must convert to string or deserialization
            // throws.
            var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonParametes);
            foreach (var item in dict) {
                // Add, not indexer assignment: a duplicate key can only arrive if the deserializer
                // keeps both, otherwise the last value wins before this point.
                parameters.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Установка динамических параметросв из JSON
        /// </summary>
        /// <param name="jsonDynamicParametes">JSON строка</param>
        public void SetDynamicParametes(string jsonDynamicParametes) {
            // Same rule as SetParametes: the old dynamic parameters are dropped even when the new
            // JSON is null or empty.
            dynamicParameters.Clear();
            if (string.IsNullOrEmpty(jsonDynamicParametes))
                return;
            // A JSON "null" yields a null dictionary, which the loop does not guard against.
            var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonDynamicParametes);
            foreach (var item in dict) {
                dynamicParameters.Add(item.Key, item.Value);
            }
        }
    }
}
