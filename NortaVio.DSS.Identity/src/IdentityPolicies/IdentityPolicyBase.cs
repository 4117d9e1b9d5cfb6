using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace NortaVio.DSS.Identity.IdentityPolicies
{
    /// <summary>
    /// Базовый класс политики идентификации, сериализуемой в строку (поля с <see cref="DataMemberAttribute"/>).
    /// </summary>
    [DataContract]
    public abstract class IdentityPolicyBase : IStringSerializableSettings
    {
        /// <summary>
        /// Тип политики.
        /// </summary>
        public abstract IdentityPolicyTypes Type { get; }

        /// <summary>
        /// Сериализовать параметры
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Десериализовать параметры
        /// </summary>
        public void Deserialize(string value)
        {
            JsonConvert.PopulateObject(value, this);
        }
    }
}
