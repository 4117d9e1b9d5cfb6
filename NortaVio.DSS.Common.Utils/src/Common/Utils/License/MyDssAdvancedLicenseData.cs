using Newtonsoft.Json;
using System.Text;

namespace NortaVio.DSS.Common.Utils.License
{
    /// <summary>
    /// License payload carried as JSON in a claim value; GetBytes produces the UTF-8 form of that
    /// same JSON.
    /// </summary>
    public class MyDssAdvancedLicenseData
    {
        /// <summary>
        /// Серийный номер лицензии.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Получение объекта из тела/значения клэйма.
        /// </summary>
        public static MyDssAdvancedLicenseData FromClaimValue(string claimValue)
        {
            // Null is returned when the claim value is the JSON literal null.
            return JsonConvert.DeserializeObject<MyDssAdvancedLicenseData>(claimValue);
        }

        /// <summary>
        /// Сериализация объекта в значение клэйма.
        /// </summary>
        public string GetClaimValue()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Сериализация объекта в массив байт.
        /// </summary>
        public byte[] GetBytes()
        {
            return Encoding.UTF8.GetBytes(GetClaimValue());
        }
    }
}
